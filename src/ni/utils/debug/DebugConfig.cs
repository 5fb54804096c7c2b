/*
 * Reads the settings file once, when the class is first used, and answers each key from it, or
 * with the default given.
 */
using ni.serialization;
using ni.utils.str;

namespace ni.utils.debug
{
	/// <summary>
	/// Debug switches from Config/debugConfig.
	/// </summary>
	public static class DebugConfig
	{
		private static readonly JsonSerializer mySettings = JsonSerializer.createFromTextFile(Str.create("Config/debugConfig"), true);

		public static bool getBool(string key, bool defaultValue)
		{
			return mySettings.getBool(key, defaultValue);
		}
	}
}
