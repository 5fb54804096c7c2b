using System.Collections.Generic;
using App.Settings;
using ni.animation.mesh;
using ni.game.based;
using ni.utils.str;

namespace ni.game.logic
{
	public static class LogicHelper
	{
		/// <summary>The level's three-star time in milliseconds.</summary>
		public static readonly Str str_3stars_level_time = Str.create("level.3stars.time");

		/// <summary>Whether what the switch variable guards is on: no switch, or a variable that is not 0.</summary>
		public static bool checkSwitchVar(Str switchVar)
		{
			if (Str.isNullOrEmpty(switchVar))
				return true;
			return ni.utils.math.TypeConvert.asFloat(App.Settings.GameContext.logicManager.getVariable(switchVar).getValue()) != 0f;
		}

		/// <summary>Whether the levels are played from the extra map: the last map the player entered.</summary>
		public static bool isExtraMode()
		{
			return GameContext.Preferences.getString("LAST_MAP_ENTER_ACTION", "").StartsWith("GOTO_EXTRA_MAP");
		}

		/// <summary>Whether the player (the current one when null) has completed the level.</summary>
		public static bool isLevelWasCompleted(int levelNumber, Str playerName)
		{
			return GameContext.Preferences.getBool((playerName ?? GameContext.getCurrentPlayerName()) + "_COMPLETED_LEVEL_" + levelNumber, false);
		}

		/// <summary>Lets the tutorial scripts run as the player's hints option says (on when unset).</summary>
		public static void setTutorialsPermissions()
		{
			ni.manuscript.ManuscriptEngine.enableScriptsForType(SystemStrings.str_tutorial, GameContext.Preferences.getBool("CURRENT_HINT_CHECKBOX_STATE", true));
		}

		/// <summary>The lowest level number the current player has not completed.</summary>
		public static int getFirstNotPassedLevel()
		{
			int level = 1;
			while (GameContext.Preferences.getBool(GameContext.getCurrentPlayerName() + "_COMPLETED_LEVEL_" + level, false))
				level++;
			return level;
		}

		/// <summary>The icon of a resource or a role: the animator "sourcesico" and the name.</summary>
		public static Str getIconName(Str name)
		{
			return Str.create("sourcesico" + name);
		}

		/// <summary>The main resources: those the game shows in its resource order (the data model's "resourceOrder").</summary>
		public static List<Str> getMainResourcesNames()
		{
			return new List<Str>(GameContext.getGame().getGameDataModel().getResourcesOrder());
		}

		/// <summary>Gives the pictures of the window (over darkened objects) back their colour.</summary>
		public static void removeDarkenFromWindow(BaseObject window)
		{
			foreach (BaseObject child in window.getChildren())
			{
				MeshAnimatorObject picture = child as MeshAnimatorObject;
				if (picture != null)
					picture.setDarken(false);
				removeDarkenFromWindow(child);
			}
		}
	}
}
