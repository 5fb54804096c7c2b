using System.Globalization;

namespace ni.utils.math
{
	public static class NIMathUtils
	{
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
