using App.Settings;
using ni.game.based;
using ni.game.based.text;
using ni.game.logic;
using ni.utils.str;

namespace rescueteam.ui
{
	/// <summary>
	/// The popup that closes a won level, with its buttons' layout actions; it goes with the level.
	/// It shows the result that the level's completion leaves in the global variables: the stars
	/// won ("stars"), the time ("time"), the best time ("best_time") and the shop points gained
	/// ("shop_points").
	/// </summary>
	public class LevelWinPopup : ni.ui.UIWindowBaseObject
	{
		protected override void onCreated()
		{
			base.onCreated();
			GameContext.eventBus.registerListener<LevelUnLoadedEvent>(evt => hideNow());
		}

		public override void initialize()
		{
			base.initialize();
			showValue("stars", "%win_stars%", variable(SystemStrings.str_lastLevelStars));
			showValue("time", "%win_time%", StringUtils.millisecondsToTimeString(variable(SystemStrings.str_lastLevelTime)));
			showValue("best_time", "%win_best_time%", StringUtils.millisecondsToTimeString(variable(SystemStrings.str_lastLevelBestTime)));
			showValue("shop_points", "%win_shop_points%", variable(RescueTeamStrings.str_lastShopPoints));
		}

		private static int variable(Str name)
		{
			return GameContext.GlobalVariables.getVariableValueAsInt(name);
		}

		private void showValue(string childName, string text, object value)
		{
			getChildByName<TextObjectTMP>(childName).setText(text, value);
		}

		public void show()
		{
			showNow();
		}
	}
}
