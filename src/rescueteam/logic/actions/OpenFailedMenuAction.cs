using a;
using App.Settings;
using Behaviours;
using ni.game.logic.actions;
using ni.game.logic.features;
using ni.serialization;
using ni.ui;
using ni.utils.str;
using Synchronization;

namespace rescueteam.logic.actions
{
	/// <summary>
	/// Ends the level as lost: pauses the game and opens, over a fog, the failed level window
	/// (Data/Windows/LevelFailedPopup) saying why — "text", a string key such as "%house_burnt%" — with
	/// its buttons to replay the level (REPLAY_LEVEL) and to go to the map (GOTO_MAP).
	/// </summary>
	public class OpenFailedMenuAction : ActionBase
	{
		private static readonly Str str_DataWindows_LevelFailedPopup = Str.create("Data/Windows/LevelFailedPopup");

		private string myText;

		public override ActionBase createInstance()
		{
			return new OpenFailedMenuAction();
		}

		public override void loadFromJson(JsonSerializer actionJson)
		{
			base.loadFromJson(actionJson);
			myText = actionJson.getString("text");
		}

		public override void process(FeatureBase feature, GameEntity entity, ActionCallback complete)
		{
			if (checkAllConditions(entity))
			{
				AppBootstrap.setGamePaused(true);
				UIWindowBaseObject window = GameContext.WindowManager.openWindowWithFog<UIWindowBaseObject>(str_DataWindows_LevelFailedPopup, WindowType.System, TweenFactory.createPopupShowingTween);
				window.setText("reason", myText);
			}
			complete();
		}
	}
}
