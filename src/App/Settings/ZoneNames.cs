/*
 * Lists a lobby zone followed by ten numbered zones, returned as a fresh array on each call.
 */
namespace App.Settings
{
	public static class ZoneNames
	{
		public static string[] GetZoneNames()
		{
			return new string[]
			{
				"Lobby0",
				"zone01",
				"zone02",
				"zone03",
				"zone04",
				"zone05",
				"zone06",
				"zone07",
				"zone08",
				"zone09",
				"zone10"
			};
		}
	}
}
