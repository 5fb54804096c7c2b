using System.Globalization;

namespace ni.utils.str
{
	public static class StringUtils
	{
		/// <summary>The number with its thousands grouped by commas: 12345 is "12,345".</summary>
		public static string formatInt(int value)
		{
			return value.ToString("#,0", CultureInfo.InvariantCulture);
		}

		/// <summary>Minutes and seconds (cut to whole seconds): 90500 is "1:30".</summary>
		public static string millisecondsToTimeString(int milliseconds)
		{
			int seconds = milliseconds / 1000;
			return (seconds / 60).ToString(CultureInfo.InvariantCulture) + ":" + (seconds % 60).ToString("00", CultureInfo.InvariantCulture);
		}

		/// <summary>The number with leading zeros up to the digits: 7 with 3 gives "007".</summary>
		public static string intToStrWithLeadingZeros(int value, int digits)
		{
			return value.ToString(CultureInfo.InvariantCulture).PadLeft(digits, '0');
		}
	}
}
