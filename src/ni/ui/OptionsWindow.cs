using App.Settings;
using ni.game.based.ui;
using ni.game.logic;

namespace ni.ui
{
	/// <summary>
	/// The options window: two toggles saved in the preferences, the hints ("HintsCheckbox",
	/// CURRENT_HINT_CHECKBOX_STATE: whether the tutorial scripts run) and the game's own cursor
	/// ("CursorCheckbox", CUSTOM_CURSOR_CHECKBOX_STATE), both on when unset. A press turns its
	/// option over, saves it and applies it at once; the texts "HintsState" and "CursorState" say
	/// whether each is on.
	/// </summary>
	public class OptionsWindow : UIWindowBaseObject
	{
		/// <summary>Whether the tutorial scripts ran before the game was paused, to be given back when it goes on.</summary>
		public static bool lastTutorialScriptsState = true;

		private const string HintsKey = "CURRENT_HINT_CHECKBOX_STATE";
		private const string CursorKey = "CUSTOM_CURSOR_CHECKBOX_STATE";

		protected override void onCreated()
		{
			base.onCreated();
			NIButton hints = getChildByName<NIButton>("HintsCheckbox");
			if (hints != null)
				hints.addListener(button =>
				{
					toggle(HintsKey);
					LogicHelper.setTutorialsPermissions();
				});
			NIButton cursor = getChildByName<NIButton>("CursorCheckbox");
			if (cursor != null)
				cursor.addListener(button =>
				{
					if (toggle(CursorKey))
						GameContext.cursorManager.setCursor(0);
					else
						GameContext.cursorManager.resetCursor();
				});
			showStates();
		}

		/// <summary>Turns the option over and saves it; gives its new state.</summary>
		private bool toggle(string key)
		{
			bool isOn = !GameContext.Preferences.getBool(key, true);
			GameContext.Preferences.setBool(key, isOn);
			GameContext.Preferences.save(false);
			showStates();
			return isOn;
		}

		private void showStates()
		{
			setText("HintsState", GameContext.Preferences.getBool(HintsKey, true) ? "%option_on%" : "%option_off%");
			setText("CursorState", GameContext.Preferences.getBool(CursorKey, true) ? "%option_on%" : "%option_off%");
		}
	}
}
