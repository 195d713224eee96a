// Stand-in for Unity's engine: Resources, TextAsset, Texture, Texture2D, AudioClip, Material (not the real engine).
// Assets are files in the Resources folder beside the assemblies, found by base name.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static readonly string[] extensions = { ".txt", ".png", ".wav", ".mat", ".prefab" };

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		/// <summary>The first of name.txt/.png/.wav/.mat/.prefab whose asset is of that type; the same object each time.</summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources");
			foreach (string ext in extensions)
			{
				string file = Path.Combine(dir, path + ext);
				if (!File.Exists(file)) continue;
				Object asset;
				if (!cache.TryGetValue(file, out asset) || asset == null)
					cache[file] = asset = Make(file, ext, Path.GetFileName(path));
				if (systemTypeInstance.IsInstanceOfType(asset)) return asset;
			}
			return null;
		}

		static Object Make(string file, string ext, string name)
		{
			Object asset;
			switch (ext)
			{
				case ".txt": asset = new TextAsset { text = File.ReadAllText(file) }; break;
				// A .png gives a texture whose width and height stay 0, since the file is never
				// read here, unlike Unity, which imports the image at its real size.
				case ".png": asset = new Texture2D(); break;
				case ".wav": asset = new AudioClip(); break;
				case ".mat": asset = new Material(); break;
				default: return Host.MakePrefab(name);
			}
			asset.name = name;
			return asset;
		}

		/// <summary>
		/// Does nothing and returns void here, unlike Unity, which returns an AsyncOperation and
		/// frees assets nothing references.
		/// </summary>
		public static void UnloadUnusedAssets() { }
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public class Texture : Object
	{
		public int width { get; internal set; }
		public int height { get; internal set; }
	}

	public class Texture2D : Texture
	{
		static Texture2D white;

		internal Texture2D() { }
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		public static Texture2D whiteTexture { get { return white ?? (white = new Texture2D(4, 4) { name = "white" }); } }
	}

	public class AudioClip : Object
	{
		internal AudioClip() { }
	}

	public class Material : Object
	{
		internal Material() { }
		public Material(Material source)
		{
			name = source.name;
			color = source.color;
			mainTexture = source.mainTexture;
		}

		public Color color { get; set; } = Color.white;
		public Texture mainTexture { get; set; }
	}
}
