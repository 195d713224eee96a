// Stand-in for Unity's engine: Random (not the real engine).
namespace UnityEngine
{
	public static class Random
	{
		static int s = System.Environment.TickCount;
		static System.Random rng = new System.Random(s);

		public static int seed
		{
			get { return s; }
			set { s = value; rng = new System.Random(value); }
		}

		/// <summary>A float in [0, 1].</summary>
		public static float value { get { return (float)rng.NextDouble(); } }

		/// <summary>min inclusive, max exclusive; min when max &lt;= min.</summary>
		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }

		/// <summary>min and max inclusive.</summary>
		public static float Range(float min, float max) { return min + (max - min) * value; }
	}
}
