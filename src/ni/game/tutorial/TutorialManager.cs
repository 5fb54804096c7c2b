using App.Settings;
using ni.game.based;
using ni.ui;
using ni.utils.math;
using ni.utils.str;

namespace ni.game.tutorial
{
	public static class TutorialManager
	{
		private static BaseObject myFogScreen;

		/// <summary>Whether the objects are darkened for a tutorial (DarkenAllObjects).</summary>
		public static bool isDarkenMode;

		/// <summary>Whether a tutorial runs: the logic variable IsTutorialActive is not 0.</summary>
		public static bool isTutorialActive()
		{
			return TypeConvert.asFloat(GameContext.logicManager.getVariable(ni.game.logic.SystemStrings.str_IsTutorialActive).getValue()) != 0f;
		}

		/// <summary>Puts the tutorial's fog over the screen (once).</summary>
		public static void openFogScreen()
		{
			if (isFogScreenOpened())
				return;
			myFogScreen = GameContext.windowManager.createFogScreen(WindowType.System);
			myFogScreen.name = "fog: tutorial";
		}

		public static void closeFogScreen()
		{
			if (isFogScreenOpened())
				myFogScreen.destroy();
			myFogScreen = null;
		}

		public static bool isFogScreenOpened()
		{
			return myFogScreen != null && myFogScreen.isAlive();
		}
	}
}
