using App.Settings;
using ni.game.based.ui;
using ni.game.logic;
using ni.serialization;

namespace rescueteam.ui
{
	/// <summary>
	/// A map: the button of level n ("level&lt;n&gt;_btn") takes no press until the levels before it are
	/// passed (LogicHelper.getFirstNotPassedLevel), unless openAllLevels is set; a layout with
	/// "openInDebugMode" (the debug map) has all its levels open in debug mode.
	/// </summary>
	public class RescueTeamMapWindow : ni.ui.UIWindowBaseObject
	{
		private bool myOpenInDebugMode;

		protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate)
		{
			myOpenInDebugMode = serializer.getBool("openInDebugMode", false);
			base._unSerializeImpl(serializer, callOnCreate);
		}

		protected override void onCreated()
		{
			base.onCreated();
			if (FeatureFlags.isOpenAllLevels() || myOpenInDebugMode && FeatureFlags.isDebugMode())
				return;
			for (int level = LogicHelper.getFirstNotPassedLevel() + 1; level <= FeatureFlags.getLevelsCount(); level++)
			{
				NIButton button = getChildByName<NIButton>("level" + level + "_btn");
				if (button != null)
					button.setEnabled(false);
			}
		}
	}
}
