using System.Collections.Generic;
using System.Globalization;
using System.IO;
using ni.serialization;
using ni.utils.str;
using UnityEngine;

namespace ni.core
{
	/// <summary>
	/// The saved preferences: values by key (the players' own keys start with the player's name),
	/// kept in preferences.txt under Application.persistentDataPath. The file is read on first use
	/// and written by save; a missing key gives the default.
	/// </summary>
	public class Preferences
	{
		private Dictionary<string, string> myValues;
		private Str myCurrentPlayerName = Str.Empty;

		private static string filePath
		{
			get { return Path.Combine(Application.persistentDataPath, "preferences.txt"); }
		}

		private Dictionary<string, string> values
		{
			get
			{
				if (myValues == null)
					load();
				return myValues;
			}
		}

		/// <summary>Reads the saved file again, dropping what was not saved.</summary>
		public void load()
		{
			myValues = new Dictionary<string, string>();
			if (!File.Exists(filePath))
				return;
			JsonSerializer saved = JsonSerializer.createFromDirectFile(filePath);
			foreach (string key in saved.getKeys())
				myValues[key] = saved.getString(key, null);
		}

		/// <summary>Writes the values to the file (at once, whether asked for in the background or not).</summary>
		public void save(bool inBackground)
		{
			JsonSerializer json = new JsonSerializer();
			foreach (KeyValuePair<string, string> value in values)
				json.add(value.Key, value.Value);
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(filePath, json.serialize());
		}

		/// <summary>The name that starts the current player's keys; empty while no player is chosen.</summary>
		public Str getCurrentPlayerName()
		{
			return myCurrentPlayerName;
		}

		public string getString(string key, string defaultValue = "")
		{
			string value;
			return values.TryGetValue(key, out value) ? value : defaultValue;
		}

		public int getInt(string key, int defaultValue = 0)
		{
			int value;
			return int.TryParse(getString(key, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
		}

		public bool getBool(string key, bool defaultValue = false)
		{
			bool value;
			return bool.TryParse(getString(key, null), out value) ? value : defaultValue;
		}

		public void setString(string key, string value)
		{
			values[key] = value;
		}

		public void setInt(string key, int value)
		{
			setString(key, value.ToString(CultureInfo.InvariantCulture));
		}

		public void setBool(string key, bool value)
		{
			setString(key, value ? "true" : "false");
		}
	}
}
