using System.Collections.Generic;
using System.Globalization;
using System.IO;
using ni.events;
using ni.serialization;
using ni.utils.str;
using UnityEngine;

namespace ni.core
{
	/// <summary>
	/// The saved preferences: values by key (the players' own keys start with the player's name),
	/// kept in preferences.txt under Application.persistentDataPath. The file is read on first use
	/// and written by save; a missing key gives the default.
	/// The players: each profile (its display name) plays in the player slot of its index, and the
	/// slot's name starts its keys. The profiles are kept in profiles.txt beside the preferences,
	/// made from the shipped Config/profiles when there is none yet.
	/// </summary>
	public class Preferences
	{
		private Dictionary<string, string> myValues;
		private readonly List<Str> mySlotNames = new List<Str>();
		private List<string> myProfiles;
		private int myCurrentIndex;

		private static string filePath
		{
			get { return Path.Combine(Application.persistentDataPath, "preferences.txt"); }
		}

		private static string profilesPath
		{
			get { return Path.Combine(Application.persistentDataPath, "profiles.txt"); }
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

		/// <summary>Writes the values and the profiles to their files (at once, whether asked for in the background or not).</summary>
		public void save(bool inBackground)
		{
			JsonSerializer json = new JsonSerializer();
			foreach (KeyValuePair<string, string> value in values)
				json.add(value.Key, value.Value);
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(filePath, json.serialize());
			if (myProfiles != null)
				saveProfiles();
		}

		private void saveProfiles()
		{
			JsonSerializer json = new JsonSerializer();
			json.add("current", myCurrentIndex);
			JsonSerializer.Array profiles = json.addArray("profiles");
			foreach (string profile in myProfiles)
				profiles.addItem().add("name", profile);
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(profilesPath, json.serialize());
		}

		/// <summary>Names the player slot; the two flags tell whether its levels are timed and whether it is open.</summary>
		public void setupPlayerSlot(int index, Str name, bool isTimed, bool isOpen)
		{
			while (mySlotNames.Count <= index)
				mySlotNames.Add(Str.Empty);
			mySlotNames[index] = name;
		}

		public int getPlayerSlotsCount()
		{
			return mySlotNames.Count;
		}

		/// <summary>The slot's name; empty for a slot not set up.</summary>
		public Str getPlayerSlotName(int index)
		{
			return index >= 0 && index < mySlotNames.Count ? mySlotNames[index] : Str.Empty;
		}

		/// <summary>The name that starts the current player's keys: the current profile's slot name; empty while there is none.</summary>
		public Str getCurrentPlayerName()
		{
			return myProfiles == null || myCurrentIndex >= myProfiles.Count ? Str.Empty : getPlayerSlotName(myCurrentIndex);
		}

		public bool hasAvailableProfiles()
		{
			return myProfiles != null && myProfiles.Count > 0;
		}

		/// <summary>Reads the saved profiles, or the shipped ones when none are saved; a file that cannot be read throws.</summary>
		public void loadProfiles()
		{
			JsonSerializer saved = File.Exists(profilesPath) ? JsonSerializer.createFromDirectFile(profilesPath) : JsonSerializer.createFromTextFile(Str.create("Config/profiles"), true);
			JsonSerializer.Array profiles = saved.getArray("profiles");
			List<string> loaded = new List<string>();
			for (int i = 0; i < profiles.size(); i++)
				loaded.Add(profiles.getItem(i).getString("name", ""));
			myProfiles = loaded;
			myCurrentIndex = saved.getInt("current", 0);
		}

		/// <summary>Starts the profiles file afresh, with no profile.</summary>
		public void createProfilesFile()
		{
			myProfiles = new List<string>();
			myCurrentIndex = 0;
			saveProfiles();
		}

		public int getCount()
		{
			return myProfiles == null ? 0 : myProfiles.Count;
		}

		public int getCurrentIndex()
		{
			return myCurrentIndex;
		}

		public int getCurrentProfile()
		{
			return myCurrentIndex;
		}

		/// <summary>The profile's display name.</summary>
		public string getProfile(int index)
		{
			return myProfiles[index];
		}

		public string getCurrentProfileDisplayName()
		{
			return getCount() == 0 ? "" : getProfile(myCurrentIndex);
		}

		/// <summary>
		/// Makes the profile the current player and says so: its slot is the mode of play
		/// (GameplayModeEvent), then ChangePlayerEvent and ProfileChangedEvent; a profile that is not
		/// there throws NullComponentException. The choice is saved, so that the next start shows
		/// this player.
		/// </summary>
		public void setCurrentIndex(int index)
		{
			if (index < 0 || index >= getCount())
				throw new NullComponentException("no profile " + index);
			myCurrentIndex = index;
			App.Settings.GameContext.eventBus.fireEvent(new GameplayModeEvent());
			App.Settings.GameContext.eventBus.fireEvent(new ChangePlayerEvent());
			App.Settings.GameContext.eventBus.fireEvent(new ProfileChangedEvent());
			save(false);
		}

		/// <summary>Adds a profile of the display name (playing in the next slot); gives its index.</summary>
		public int addProfile(string displayName)
		{
			if (myProfiles == null)
				myProfiles = new List<string>();
			myProfiles.Add(displayName);
			return myProfiles.Count - 1;
		}

		public void remove(int index)
		{
			myProfiles.RemoveAt(index);
			if (myCurrentIndex >= myProfiles.Count)
				myCurrentIndex = 0;
		}

		/// <summary>The profile's own value under the key.</summary>
		public float getFloat(int index, string key, float defaultValue)
		{
			float value;
			return float.TryParse(getString(getPlayerSlotName(index) + "_" + key, null), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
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
