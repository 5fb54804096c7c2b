using App.Settings;
using ni.events;
using ni.game.based.ui;

namespace rescueteam.ui
{
	/// <summary>
	/// The main menu: the current player's name ("UserNameText"), kept as the player changes, and
	/// buttons whose layout actions go to the game's screens and boxes. The debug map's button
	/// ("debug_map_btn") shows only in debug mode, the cheat points' ("cheat_points_btn") only where
	/// cheats are on.
	/// </summary>
	public class MainMenuWindow : ni.ui.UIWindowBaseObject
	{
		protected override void onCreated()
		{
			base.onCreated();
			NIButton debugMap = getChildByName<NIButton>("debug_map_btn");
			if (debugMap != null)
				debugMap.setActive(FeatureFlags.isDebugMode());
			NIButton cheatPoints = getChildByName<NIButton>("cheat_points_btn");
			if (cheatPoints != null)
				cheatPoints.setActive(FeatureFlags.isCheatsAvailable());
			listenEvents<ChangePlayerEvent>(evt => setUserName(GameContext.Preferences.getCurrentProfileDisplayName()));
		}

		public void setUserName(string userName)
		{
			setTextAsIs("UserNameText", userName);
		}
	}
}
