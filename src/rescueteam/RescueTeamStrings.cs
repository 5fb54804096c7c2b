using ni.utils.str;

namespace rescueteam
{
	/// <summary>
	/// The game's own names; each holds the text after "str_".
	/// </summary>
	public static class RescueTeamStrings
	{
		public static readonly Str str_arrivedActorsCount = Str.create("arrivedActorsCount");
		public static readonly Str str_building = Str.create("building");
	}
}
