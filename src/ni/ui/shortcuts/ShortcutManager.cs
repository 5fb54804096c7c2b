using System;
using System.Collections.Generic;
using ni.serialization;
using ni.utils.str;
using UnityEngine;

namespace ni.ui.shortcuts
{
	/// <summary>
	/// Named shortcut actions: the code registers what a name does and when it may; the keys that
	/// run them are data (Config/shortcuts: name to key). Each frame a pressed key runs its action
	/// when the condition holds; a repeated action runs on every frame the key is held.
	/// </summary>
	public class ShortcutManager
	{
		private class NamedAction
		{
			public Action action;
			public Func<bool> condition;
			public bool isRepeated;
		}

		private readonly Dictionary<Str, NamedAction> myActions = new Dictionary<Str, NamedAction>();
		private Dictionary<Str, KeyCode> myKeys;

		public void registerShortcutAction(Str name, Action action, Func<bool> condition, bool isRepeated)
		{
			myActions[name] = new NamedAction { action = action, condition = condition, isRepeated = isRepeated };
		}

		private Dictionary<Str, KeyCode> keys
		{
			get
			{
				if (myKeys == null)
				{
					myKeys = new Dictionary<Str, KeyCode>();
					JsonSerializer bindings = JsonSerializer.createFromTextFile(Str.create("Config/shortcuts"), false);
					if (bindings != null)
						foreach (string name in bindings.getKeys())
							myKeys[Str.create(name)] = (KeyCode)Enum.Parse(typeof(KeyCode), bindings.getString(name, "None"));
				}
				return myKeys;
			}
		}

		public void update()
		{
			foreach (KeyValuePair<Str, KeyCode> binding in keys)
			{
				NamedAction named;
				if (!myActions.TryGetValue(binding.Key, out named))
					continue;
				bool pressed = named.isRepeated ? Input.GetKey(binding.Value) : Input.GetKeyDown(binding.Value);
				if (pressed && named.condition())
					named.action();
			}
		}
	}
}
