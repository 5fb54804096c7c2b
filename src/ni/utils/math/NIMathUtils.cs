using System.Globalization;

namespace ni.utils.math
{
	public static class NIMathUtils
	{
		/// <summary>Seeded once, so that runs repeat.</summary>
		private static readonly System.Random myRandom = new System.Random(1);

		/// <summary>A random whole number from min to max, both included.</summary>
		public static int randomNormal(int min, int max)
		{
			return myRandom.Next(min, max + 1);
		}

		public static float randomNormal(float min, float max)
		{
			return min + (float)myRandom.NextDouble() * (max - min);
		}

		/// <summary>Parses with the invariant culture; result is 0 when the text is not a number.</summary>
		public static bool TryParse(string text, out int result)
		{
			return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out result);
		}

		public static bool TryParse(string text, out float result)
		{
			return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out result);
		}
	}
}
