// Stand-in for UnityEngine's Random, drawn from System.Random: Unity can't run here.
namespace UnityEngine
{
	public static class Random
	{
		static readonly System.Random rng = new System.Random();

		public static float value { get { return (float)rng.NextDouble(); } }

		public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }

		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
	}
}
