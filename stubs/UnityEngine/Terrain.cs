// Stand-in for Unity's engine: Terrain, TerrainData, SplatPrototype (not the real engine).
// A heightmap (normalized heights, [y, x]) scaled by size, and kept alphamaps.
namespace UnityEngine
{
	public class SplatPrototype
	{
		public Texture2D texture;
		public Vector2 tileSize = new Vector2(15, 15);
	}

	public class TerrainData : Object
	{
		/// <summary>Host side (not Unity API): heights 0..1 indexed [y, x]; size.y is the top.</summary>
		public float[,] heights = new float[33, 33];
		public Vector3 size = new Vector3(500, 600, 500);
		public int alphamapResolution = 512;
		public SplatPrototype[] splatPrototypes = new SplatPrototype[0];
		float[,,] alphamaps;

		public int heightmapWidth { get { return heights.GetLength(1); } }
		public int heightmapHeight { get { return heights.GetLength(0); } }
		public int alphamapWidth { get { return alphamapResolution; } }
		public int alphamapHeight { get { return alphamapResolution; } }
		public int alphamapLayers { get { return splatPrototypes.Length; } }

		/// <summary>World height of a heightmap sample (clamped to the map).</summary>
		public float GetHeight(int x, int y)
		{
			x = Mathf.Clamp(x, 0, heightmapWidth - 1);
			y = Mathf.Clamp(y, 0, heightmapHeight - 1);
			return heights[y, x] * size.y;
		}

		/// <summary>Slope in degrees at normalized (x, y), from the neighbouring heightmap samples.</summary>
		public float GetSteepness(float x, float y)
		{
			int w = heightmapWidth, h = heightmapHeight;
			int ix = Mathf.Clamp((int)(x * (w - 1) + 0.5f), 0, w - 1), iy = Mathf.Clamp((int)(y * (h - 1) + 0.5f), 0, h - 1);
			int x0 = Mathf.Max(ix - 1, 0), x1 = Mathf.Min(ix + 1, w - 1), y0 = Mathf.Max(iy - 1, 0), y1 = Mathf.Min(iy + 1, h - 1);
			float gx = x1 > x0 ? (GetHeight(x1, iy) - GetHeight(x0, iy)) / ((x1 - x0) * size.x / (w - 1)) : 0f;
			float gz = y1 > y0 ? (GetHeight(ix, y1) - GetHeight(ix, y0)) / ((y1 - y0) * size.z / (h - 1)) : 0f;
			return Mathf.Atan(Mathf.Sqrt(gx * gx + gz * gz)) * Mathf.Rad2Deg;
		}

		/// <summary>Writes the maps ([y, x, layer]) starting at (x, y) into the kept alphamaps.</summary>
		public void SetAlphamaps(int x, int y, float[,,] map)
		{
			int layers = map.GetLength(2);
			if (alphamaps == null || alphamaps.GetLength(2) != layers)
				alphamaps = new float[alphamapResolution, alphamapResolution, layers];
			for (int j = 0; j < map.GetLength(0); j++)
				for (int i = 0; i < map.GetLength(1); i++)
					for (int l = 0; l < layers; l++)
						alphamaps[y + j, x + i, l] = map[j, i, l];
		}

		/// <summary>A copy of the kept alphamaps in the given area ([y, x, layer]).</summary>
		public float[,,] GetAlphamaps(int x, int y, int width, int height)
		{
			int layers = alphamaps == null ? alphamapLayers : alphamaps.GetLength(2);
			var r = new float[height, width, layers];
			if (alphamaps != null)
				for (int j = 0; j < height; j++)
					for (int i = 0; i < width; i++)
						for (int l = 0; l < layers; l++)
							r[j, i, l] = alphamaps[y + j, x + i, l];
			return r;
		}
	}

	public class Terrain : Behaviour
	{
		public TerrainData terrainData;

		/// <summary>The first enabled Terrain on an active object.</summary>
		public static Terrain activeTerrain
		{
			get
			{
				foreach (Terrain t in Object.FindObjectsOfType<Terrain>())
					if (t.enabled) return t;
				return null;
			}
		}
	}
}
