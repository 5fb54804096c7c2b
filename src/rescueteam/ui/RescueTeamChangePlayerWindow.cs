using App.Settings;
using ni.core;
using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using ni.ui;

namespace rescueteam.ui
{
	/// <summary>
	/// The window that changes the player: one row (Data/Windows/ChangePlayerItem) for each
	/// player in its slide area ("PlayersSlideArea"), its name on a button ("PlayerButton") that
	/// makes it the current player and closes the window, the current one marked ("CurrentText").
	/// "NewPlayerButton" opens the create-player window while a player slot is free.
	/// </summary>
	public class RescueTeamChangePlayerWindow : ni.ui.UIWindowBaseObject
	{
		protected override void onCreated()
		{
			base.onCreated();
			Preferences players = GameContext.Preferences;
			IGridLayout grid = getChildByName<NISlideArea>("PlayersSlideArea").getContentContainer();
			grid.setGridItemTemplate("Data/Windows/ChangePlayerItem");
			grid.setParameters(1, 0, 0f, 0.5f);
			grid.setup(players.getCount(), (int id, IWindowControl control) =>
			{
				BaseObject item = (BaseObject)control;
				item.setTextAsIs("NameText", players.getProfile(id));
				item.getChildByName<TextObjectTMP>("CurrentText").setActive(id == players.getCurrentIndex());
				item.getChildByName<NIButton>("PlayerButton").addListener(button => BaseBootManager.tryToChangePlayer(id, hideNow));
			});
			NIButton newPlayer = getChildByName<NIButton>("NewPlayerButton");
			if (newPlayer != null)
			{
				newPlayer.setActive(players.getCount() < players.getPlayerSlotsCount());
				newPlayer.addListener(button =>
				{
					hideNow();
					GameContext.windowManager.openWindowWithFog<CreatePlayerWindow>(FeatureFlags.getStrCreatePlayerTitle(), WindowType.System);
				});
			}
		}
	}
}
