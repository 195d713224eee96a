// Stand-in for Unity's engine: RenderSettings, Shader, LayerMask, SendMessageOptions (not the real engine).
using System.Collections.Generic;

namespace UnityEngine
{
	public static class RenderSettings
	{
		public static Color fogColor { get; set; }
	}

	/// <summary>Only the global shader values are kept.</summary>
	public class Shader : Object
	{
		static readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		static readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

		public static void SetGlobalColor(string propertyName, Color color) { colors[propertyName] = color; }
		public static void SetGlobalTexture(string propertyName, Texture tex) { textures[propertyName] = tex; }
		public static Color GetGlobalColor(string propertyName) { Color c; return colors.TryGetValue(propertyName, out c) ? c : default(Color); }
		public static Texture GetGlobalTexture(string propertyName) { Texture t; return textures.TryGetValue(propertyName, out t) ? t : null; }
	}

	public struct LayerMask
	{
		public int value { get; set; }

		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int intVal) { return new LayerMask { value = intVal }; }
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
