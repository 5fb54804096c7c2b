using System.Collections.Generic;
using ni.events;
using ni.localization;
using ni.sound;
using ni.ui;
using Synchronization;
using UnityEngine;

namespace App.Settings
{
	/// <summary>
	/// The game's shared services and registries.
	/// </summary>
	public static class GameContext
	{
		private static readonly Dictionary<string, List<string>> myEnumerations = new Dictionary<string, List<string>>();

		public static readonly EventBus eventBus = new EventBus();
		public static readonly JobScheduler jobScheduler = new JobScheduler();
		public static readonly WindowManager windowManager = new WindowManager();
		public static readonly SoundManager soundManager = new SoundManager();
		public static readonly Localization localization = new Localization();

		public static string buildVersion
		{
			get { return FeatureFlags.settings.getString("buildVersion", ""); }
		}

		/// <summary>Runs the frame's due jobs; the boot manager calls it every frame.</summary>
		public static void update()
		{
			jobScheduler.update(Mathf.RoundToInt(Time.deltaTime * 1000f));
		}

		/// <summary>Adds a value to the named enumeration; a name collects its values in order.</summary>
		public static void Set(string enumName, string value)
		{
			List<string> values;
			if (!myEnumerations.TryGetValue(enumName, out values))
			{
				values = new List<string>();
				myEnumerations.Add(enumName, values);
			}
			values.Add(value);
		}

		/// <summary>The values registered under the enumeration name, in order; empty for an unknown name.</summary>
		public static List<string> getEnumValues(string enumName)
		{
			List<string> values;
			return myEnumerations.TryGetValue(enumName, out values) ? new List<string>(values) : new List<string>();
		}
	}
}
