using ni.utils.str;

namespace ni.game.logic
{
	public static class LogicHelper
	{
		/// <summary>The level's three-star time in milliseconds.</summary>
		public static readonly Str str_3stars_level_time = Str.create("level.3stars.time");
	}
}
