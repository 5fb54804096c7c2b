using System;
using System.Collections.Generic;
using App.Settings;
using ni.serialization;
using ni.utils.str;
using Synchronization;
using UnityEngine;

namespace ni.ui.shortcuts
{
	/// <summary>
	/// Runs the shortcuts every frame. The code adds shortcuts with their keys, or registers what a
	/// name does and when it may: the key of a named action is data (Config/shortcuts: name to key
	/// with its modifiers, such as "Ctrl+PageUp"). A shortcut added under a name already used replaces
	/// the one there.
	/// </summary>
	public class ShortcutManager
	{
		private readonly List<Shortcut> myShortcuts = new List<Shortcut>();
		private Dictionary<Str, string> myKeys;

		public void addShortcut(Shortcut shortcut)
		{
			int index = myShortcuts.FindIndex(existing => existing.myName == shortcut.myName);
			if (index >= 0)
				myShortcuts[index] = shortcut;
			else
				myShortcuts.Add(shortcut);
		}

		/// <summary>Binds the action (and its condition, null for none) to the name's key from the data; a name the data lacks has no key.</summary>
		public void registerShortcutAction(Str name, ActionCallback action, ArrivalCondition condition, bool isRepeated)
		{
			string binding;
			if (!keys.TryGetValue(name, out binding))
				return;
			string[] parts = binding.Split('+');
			List<string> modifiers = new List<string>(parts);
			modifiers.RemoveAt(parts.Length - 1);
			KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), parts[parts.Length - 1].Trim());
			addShortcut(new Shortcut(key, name, modifiers.Exists(m => m.Trim() == "Ctrl"), modifiers.Exists(m => m.Trim() == "Alt"), modifiers.Exists(m => m.Trim() == "Shift"), action, condition, isRepeated));
		}

		private Dictionary<Str, string> keys
		{
			get
			{
				if (myKeys == null)
				{
					myKeys = new Dictionary<Str, string>();
					JsonSerializer bindings = JsonSerializer.createFromTextFile(Str.create("Config/shortcuts"), false);
					if (bindings != null)
						foreach (string name in bindings.getKeys())
							myKeys[Str.create(name)] = bindings.getString(name, "None");
				}
				return myKeys;
			}
		}

		public void update()
		{
			foreach (Shortcut shortcut in myShortcuts.ToArray())
				shortcut.update(GameContext.windowManager);
		}
	}
}
