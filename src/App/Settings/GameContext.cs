using System.Collections.Generic;

namespace App.Settings
{
	/// <summary>
	/// The game's shared services and registries.
	/// </summary>
	public static class GameContext
	{
		private static readonly Dictionary<string, List<string>> myEnumerations = new Dictionary<string, List<string>>();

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
