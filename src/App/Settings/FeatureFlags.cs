using ni.serialization;
using ni.utils.str;

namespace App.Settings
{
	/// <summary>
	/// The build's settings, read from Config/featureFlags.
	/// </summary>
	public static class FeatureFlags
	{
		private static JsonSerializer mySettings = JsonSerializer.createFromTextFile(Str.create("Config/featureFlags"), true);

		internal static JsonSerializer settings
		{
			get { return mySettings; }
		}

		/// <summary>The collector's edition, with the extra content.</summary>
		public static bool isExtra()
		{
			return mySettings.getBool("extra", false);
		}
	}
}
