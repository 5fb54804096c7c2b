// Stand-in for the Unity engine: random numbers, seeded once so that runs repeat.
namespace UnityEngine
{
	public static class Random
	{
		private static readonly System.Random myRandom = new System.Random(7);

		/// <summary>A number from 0 to 1.</summary>
		public static float value
		{
			get { return (float)myRandom.NextDouble(); }
		}

		public static float Range(float min, float max)
		{
			return min + value * (max - min);
		}
	}
}
