using ni.serialization;
using ni.utils.str;

namespace d
{
	/// <summary>
	/// The level editor's settings (Config/editorSettings: a key to its value); a key the file lacks
	/// reads as the default its caller gives.
	/// </summary>
	public static class EditorSettings
	{
		private static JsonSerializer mySettings;

		private static JsonSerializer settings
		{
			get { return mySettings ?? (mySettings = JsonSerializer.createFromTextFile(Str.create("Config/editorSettings"), false) ?? new JsonSerializer()); }
		}

		public static bool getBool(string key, bool defaultValue)
		{
			return settings.getBool(key, defaultValue);
		}

		public static string getString(string key, string defaultValue)
		{
			return settings.getString(key, defaultValue);
		}
	}
}
