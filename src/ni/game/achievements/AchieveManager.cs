using System.Collections.Generic;
using App.Settings;
using ni.serialization;
using ni.utils.calc;
using ni.utils.math;
using ni.utils.str;

namespace ni.game.achievements
{
	/// <summary>
	/// The achievements of a config (Config/&lt;name&gt;: "achieves", each with its id, the global
	/// variable it counts and the value that completes it), completed for the current player while
	/// the manager listens to their variables, and saved in the player's preferences
	/// ("&lt;player&gt;_ACHIEVE_&lt;id&gt;"). It also counts the resources gained towards achievements.
	/// </summary>
	public static class AchieveManager
	{
		private static readonly Dictionary<Str, float> myCounters = new Dictionary<Str, float>();
		private static readonly List<Achieve> myAchieves = new List<Achieve>();
		private static readonly List<KeyValuePair<CalcVarBase, ulong>> myListeners = new List<KeyValuePair<CalcVarBase, ulong>>();

		/// <summary>Takes the amount off the resource's counter, so amounts given (not earned) do not count.</summary>
		public static void reduceAchieveCounter(Str resourceName, float amount)
		{
			float counter;
			myCounters.TryGetValue(resourceName, out counter);
			myCounters[resourceName] = counter - amount;
		}

		/// <summary>Reads the achievements of the config, none completed.</summary>
		public static void loadConfig(string configName)
		{
			stopListen();
			myAchieves.Clear();
			JsonSerializer.Array achieves = JsonSerializer.createFromTextFile(Str.create("Config/" + configName), true).getArray("achieves");
			for (int i = 0; achieves != null && i < achieves.size(); i++)
			{
				JsonSerializer achieve = achieves.getItem(i);
				myAchieves.Add(new Achieve(achieve.getString("id", ""), achieve.getStr("variable"), achieve.getFloat("value", 1f)));
			}
		}

		/// <summary>The achievement with the id, or null.</summary>
		public static Achieve getAchieve(string id)
		{
			return myAchieves.Find(achieve => achieve.getId() == id);
		}

		/// <summary>The achievements of the config read last, in its order.</summary>
		public static List<Achieve> getAchieves()
		{
			return new List<Achieve>(myAchieves);
		}

		/// <summary>Takes which achievements the current player has completed from the preferences.</summary>
		public static void reset(string configName)
		{
			foreach (Achieve achieve in myAchieves)
				achieve.setCompleted(GameContext.Preferences.getBool(keyOf(achieve.getId()), false));
		}

		/// <summary>Writes the current player's completed achievements to the preferences.</summary>
		public static void save(string configName)
		{
			foreach (Achieve achieve in myAchieves)
				GameContext.Preferences.setBool(keyOf(achieve.getId()), achieve.getCompleted());
		}

		public static void setAchieveCompleted(string id, bool isCompleted)
		{
			Achieve achieve = getAchieve(id);
			if (achieve != null)
				achieve.setCompleted(isCompleted);
		}

		/// <summary>From now on an achievement completes when its variable reaches its value.</summary>
		public static void startListen()
		{
			stopListen();
			foreach (Achieve achieve in myAchieves)
			{
				CalcVarBase variable = GameContext.GlobalVariables.tryGetVariable(achieve.myVariable);
				if (variable == null)
					continue;
				Achieve listened = achieve;
				myListeners.Add(new KeyValuePair<CalcVarBase, ulong>(variable, variable.addValueListener((changed, oldValue, newValue) =>
				{
					if (!listened.getCompleted() && TypeConvert.asFloat(newValue) >= listened.myValue)
						setAchieveCompleted(listened.getId(), true);
				})));
			}
		}

		public static void stopListen()
		{
			foreach (KeyValuePair<CalcVarBase, ulong> listener in myListeners)
				listener.Key.removeValueListener(listener.Value);
			myListeners.Clear();
		}

		private static string keyOf(string id)
		{
			return GameContext.getCurrentPlayerName() + "_ACHIEVE_" + id;
		}
	}
}
