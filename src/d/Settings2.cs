using ni.serialization;
using ni.utils.str;

namespace d
{
	/// <summary>
	/// The level editor's settings (Config/editorSettings: a key to its value); a key the file lacks
	/// reads as the default its caller gives.
	/// </summary>
	public static class Settings2
	{
		private static JsonSerializer mySettings;

		private static JsonSerializer settings
		{
			get { return mySettings ?? (mySettings = JsonSerializer.createFromTextFile(Str.create("Config/editorSettings"), false) ?? new JsonSerializer()); }
		}

		public static bool A(string key, bool defaultValue)
		{
			return settings.getBool(key, defaultValue);
		}

		public static string A(string key, string defaultValue)
		{
			return settings.getString(key, defaultValue);
		}
	}
}
