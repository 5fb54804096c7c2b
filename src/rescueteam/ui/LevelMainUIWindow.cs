using App.Settings;
using ni.game.based;
using ni.game.based.ui;
using ni.game.logic;
using ni.utils.str;

namespace rescueteam.ui
{
	/// <summary>
	/// The level's own interface (Data/Windows/LevelMainUI, read once): shown over a level while
	/// it plays, with a border ("Border") that can be turned off, and the booster panel: a button
	/// ("BoosterButton1".."BoosterButton&lt;boostersCount&gt;") for each booster of the level.
	/// </summary>
	public class LevelMainUIWindow : ni.ui.UIWindowBaseObject
	{
		private static readonly Str str_DataWindows_LevelMainUI = Str.create("Data/Windows/LevelMainUI");
		private bool myIsLoaded;

		/// <summary>Runs on every level load: the booster panel is set up for the level.</summary>
		public override void initialize()
		{
			base.initialize();
			if (!myIsLoaded)
			{
				myIsLoaded = true;
				loadFromFile(str_DataWindows_LevelMainUI);
			}
			setupBoosterButtons();
		}

		/// <summary>
		/// The level's booster of button index i (RescueTeamLevel.getBoosterButtonIndex) gets
		/// "BoosterButton&lt;i&gt;", labelled with its name; the other buttons hide. A button takes no
		/// press until its booster's time of play has come (on the gameplay jobs, which wait while
		/// the game is paused): then BoosterAvailableEvent tells it. A press starts the booster
		/// (BoosterEvent, by the player) and uses the button up.
		/// </summary>
		private void setupBoosterButtons()
		{
			for (int i = 1; i <= GameConfig.BoostersCount(); i++)
				getChildByName<NIButton>("BoosterButton" + i).setActive(false);
			RescueTeamLevel level = LevelObject.getLevelObject() as RescueTeamLevel;
			if (level == null)
				return;
			foreach (BoosterTimePair booster in level.getBoosterNamesAndTimes())
			{
				Str boosterName = booster.boosterName;
				NIButton button = getChildByName<NIButton>("BoosterButton" + level.getBoosterButtonIndex(boosterName));
				button.setActive(true);
				button.setEnabled(false);
				button.setTextAsIs("Text", boosterName.String);
				button.removeAllListeners();
				button.addListener(pressed =>
				{
					pressed.setEnabled(false);
					GameContext.eventBus.fireEvent(new BoosterEvent(boosterName, true, true));
				});
				GameContext.gameplayJobManager.schedule((int)booster.timeToEnable, () =>
				{
					button.setEnabled(true);
					GameContext.eventBus.fireEvent(new BoosterAvailableEvent(boosterName));
				}, "BoosterAvailableJob", false, 0);
			}
		}

		/// <summary>Shows or hides the interface; it stays hidden while the level editor is on (the level's own showing comes after the editor's hiding).</summary>
		public void showUI(bool isShown)
		{
			setActive(isShown && !GameContext.isEditorMode());
		}

		public void toggleShowUI()
		{
			showUI(!gameObject.activeSelf);
		}

		public void toggleShowBorder()
		{
			ni.game.based.BaseObject border = getChildByName<ni.game.based.BaseObject>("Border");
			if (border != null)
				border.setActive(!border.gameObject.activeSelf);
		}
	}
}
