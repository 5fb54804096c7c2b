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

		/// <summary>The number in the text (invariant culture); 0 when there is none.</summary>
		public static float ParseToFloat(string text)
		{
			float result;
			TryParse(text == null ? null : text.Trim(), out result);
			return result;
		}

		/// <summary>The whole number in the text (invariant culture); 0 when there is none.</summary>
		public static int ParseToInt(string text)
		{
			int result;
			TryParse(text == null ? null : text.Trim(), out result);
			return result;
		}

		/// <summary>Whether the number is not 0 (but for float rounding).</summary>
		public static bool notZero(float value)
		{
			return !equal(value, 0f);
		}

		/// <summary>A random number from -1 to 1, most often near 0: the difference of two random numbers from 0 to 1.</summary>
		public static float randomBinomial()
		{
			return (float)(myRandom.NextDouble() - myRandom.NextDouble());
		}

		/// <summary>Whether the two numbers are equal but for float rounding.</summary>
		public static bool equal(float a, float b)
		{
			return System.Math.Abs(a - b) < 1e-5f;
		}

		public static float roundXdigits(float value, int digits)
		{
			return (float)System.Math.Round(value, digits, System.MidpointRounding.AwayFromZero);
		}
	}
}
