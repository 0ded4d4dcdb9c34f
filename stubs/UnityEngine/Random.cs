// Stand-in for UnityEngine.Random: one seeded generator, as Unity 4's Random.seed.
namespace UnityEngine
{
	public sealed class Random
	{
		static int s = Environment.TickCount;
		static System.Random rng = new System.Random(s);

		public static int seed
		{
			get { return s; }
			set { s = value; rng = new System.Random(value); }
		}

		// 0 to 1, both included.
		public static float value { get { return rng.Next(16777217) / 16777216f; } }

		public static float Range(float min, float max) { return min + (max - min) * value; }

		// max excluded; min when max is not above it.
		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }

		// Uniform over all rotations (Shoemake).
		public static Quaternion rotation
		{
			get
			{
				double u = rng.NextDouble(), a = 2 * Math.PI * rng.NextDouble(), b = 2 * Math.PI * rng.NextDouble();
				double p = Math.Sqrt(1 - u), q = Math.Sqrt(u);
				return new Quaternion((float)(p * Math.Sin(a)), (float)(p * Math.Cos(a)), (float)(q * Math.Sin(b)), (float)(q * Math.Cos(b)));
			}
		}
	}
}
