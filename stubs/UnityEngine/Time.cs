// Stand-in for Unity's engine: Time (not the real engine). Host.Frame advances it.
namespace UnityEngine
{
	public static class Time
	{
		/// <summary>Scaled seconds since the start.</summary>
		public static float time { get; internal set; }
		/// <summary>Scaled seconds of the current frame.</summary>
		public static float deltaTime { get; internal set; }
		public static float timeScale { get; set; } = 1f;
	}
}
