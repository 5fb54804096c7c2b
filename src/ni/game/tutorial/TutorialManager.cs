using App.Settings;
using ni.utils.math;
using ni.utils.str;

namespace ni.game.tutorial
{
	public static class TutorialManager
	{
		private static readonly Str str_IsTutorialActive = Str.create("IsTutorialActive");

		/// <summary>Whether a tutorial runs: the logic variable IsTutorialActive is not 0.</summary>
		public static bool isTutorialActive()
		{
			return TypeConvert.asFloat(GameContext.logicManager.getVariable(str_IsTutorialActive).getValue()) != 0f;
		}
	}
}
