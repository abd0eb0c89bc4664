// Stand-in for Unity (UnityEngine): the engine's random numbers (ranges and a unit value), reseedable.
namespace UnityEngine
{
	public static class Random
	{
		static System.Random m_rng = new System.Random();

		public static void InitState(int seed) { m_rng = new System.Random(seed); }
		public static float value { get { return (float)m_rng.NextDouble(); } }
		public static int Range(int min, int max) { return min < max ? m_rng.Next(min, max) : min; }
		public static float Range(float min, float max) { return min + (max - min) * value; }
	}
}
