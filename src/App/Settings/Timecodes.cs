/*
 * Supplies eleven timecode strings in a fixed order as a new array per call, so a caller's edits
 * stay local.
 */
namespace App.Settings
{
	public static class Timecodes
	{
		public static string[] GetTimecodes()
		{
			return new string[]
			{
				"00:00:01:42",
				"00:00:01:56",
				"00:00:00:59",
				"00:00:01:53",
				"00:00:01:04",
				"00:00:01:37",
				"00:00:01:41",
				"00:00:01:53",
				"00:00:00:48",
				"00:00:02:03",
				"00:00:02:02"
			};
		}
	}
}
