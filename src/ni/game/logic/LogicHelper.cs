using ni.utils.str;

namespace ni.game.logic
{
	public static class LogicHelper
	{
		/// <summary>The level's three-star time in milliseconds.</summary>
		public static readonly Str str_3stars_level_time = Str.create("level.3stars.time");

		/// <summary>Whether what the switch variable guards is on: no switch, or a variable that is not 0.</summary>
		public static bool checkSwitchVar(Str switchVar)
		{
			if (Str.isNullOrEmpty(switchVar))
				return true;
			return ni.utils.math.TypeConvert.asFloat(App.Settings.GameContext.logicManager.getVariable(switchVar).getValue()) != 0f;
		}
	}
}
