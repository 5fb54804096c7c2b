using App.Settings;
using ni.utils.math;
using ni.utils.str;

namespace ni.game.tutorial
{
	public static class TutorialManager
	{
		/// <summary>Whether a tutorial runs: the logic variable IsTutorialActive is not 0.</summary>
		public static bool isTutorialActive()
		{
			return TypeConvert.asFloat(GameContext.logicManager.getVariable(ni.game.logic.SystemStrings.str_IsTutorialActive).getValue()) != 0f;
		}
	}
}
