// Stand-in for Unity's engine: Screen (not the real engine). Host.SetScreen sets it.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; internal set; } = 1280;
		public static int height { get; internal set; } = 720;
	}
}
