// Stand-in for Unity's engine: GUI, GUILayout, GUILayoutOption, GUIStyle, GUIElement, GUITexture (not the real engine).
// Nothing is drawn; a button reports a click the host asked for with Host.PressButton(text).
namespace UnityEngine
{
	public static class GUI
	{
		public static int depth { get; set; }
		public static Color color { get; set; } = Color.white;

		public static void Label(Rect position, string text) { Host.Labels.Add(text); }
		public static void Label(Rect position, Texture image, GUIStyle style) { }
		public static void DrawTexture(Rect position, Texture image) { }
		public static bool Button(Rect position, string text) { return Host.Pressed(text); }
	}

	public static class GUILayout
	{
		public static bool Button(string text, params GUILayoutOption[] options) { return Host.Pressed(text); }
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
	}

	public sealed class GUILayoutOption
	{
		internal GUILayoutOption() { }
	}

	public class GUIStyleState
	{
		public Texture2D background { get; set; }
	}

	public class GUIStyle
	{
		public GUIStyleState normal { get; set; } = new GUIStyleState();
	}

	public class GUIElement : Behaviour
	{
	}

	public class GUITexture : GUIElement
	{
		public Color color { get; set; } = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Texture texture { get; set; }
		public Rect pixelInset { get; set; }
	}
}
