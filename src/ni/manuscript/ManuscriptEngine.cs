using System.Collections.Generic;
using ni.serialization;
using ni.utils.str;
using Synchronization;

namespace ni.manuscript
{
	/// <summary>
	/// Runs the game's scripts: the engine's own (Config/scripts) and those a level adds. A script
	/// starts at the first update when the scripts of its type are on; the scripts of a type may be
	/// turned off and on again.
	/// </summary>
	public static class ManuscriptEngine
	{
		private static readonly HashSet<Str> myDisabledTypes = new HashSet<Str>();
		private static readonly List<Manuscript> myScripts = new List<Manuscript>();
		private static readonly Dictionary<Str, List<ActionCallback>> myCompletedDelegates = new Dictionary<Str, List<ActionCallback>>();
		private static bool myIsExecutionAllowed = true;

		/// <summary>Lets scripts start, or keeps every script waiting (the level editor does so while it is on).</summary>
		public static void allowExecution(bool isAllowed)
		{
			myIsExecutionAllowed = isAllowed;
		}

		public static void enableScriptsForType(Str scriptType, bool isEnabled)
		{
			if (isEnabled)
				myDisabledTypes.Remove(scriptType);
			else
				myDisabledTypes.Add(scriptType);
		}

		public static bool isEnabledScriptsForType(Str scriptType)
		{
			return !myDisabledTypes.Contains(scriptType);
		}

		/// <summary>
		/// Adds the scripts of the data ("scripts": each with its "type" and "commands") and gives them.
		/// A command is its name, or an object with its name under "command" and its data.
		/// </summary>
		public static List<Manuscript> addScripts(JsonSerializer.Array scripts)
		{
			List<Manuscript> added = new List<Manuscript>();
			for (int i = 0; scripts != null && i < scripts.size(); i++)
			{
				JsonSerializer script = scripts.getItem(i);
				List<Str> commands = new List<Str>();
				List<JsonSerializer> commandData = new List<JsonSerializer>();
				JsonSerializer.Array names = script.getArray("commands");
				for (int j = 0; names != null && j < names.size(); j++)
				{
					string name = names.getValue(j);
					commandData.Add(name == null ? names.getItem(j) : null);
					commands.Add(Str.create(name ?? names.getItem(j).getString("command")));
				}
				Manuscript manuscript = new Manuscript(commands, script.getStr("type"), commandData);
				add(manuscript);
				added.Add(manuscript);
			}
			return added;
		}

		public static void add(Manuscript script)
		{
			myScripts.Add(script);
			script.addCompletedListener(() => onCompleted(script));
		}

		/// <summary>The engine's own scripts (Config/scripts), when there are any.</summary>
		public static void loadEngineScripts()
		{
			JsonSerializer scripts = JsonSerializer.createFromTextFile(Str.create("Config/scripts"), false);
			if (scripts != null)
				addScripts(scripts.getArray("scripts"));
		}

		public static void removeAll()
		{
			myScripts.Clear();
		}

		public static void removeScriptsByType(Str scriptType)
		{
			myScripts.RemoveAll(script => script.getType() == scriptType);
		}

		/// <summary>Calls back once every script of the type has ended.</summary>
		public static void addCompletedDelegateForScriptsByType(Str scriptType, ActionCallback completed)
		{
			List<ActionCallback> delegates;
			if (!myCompletedDelegates.TryGetValue(scriptType, out delegates))
				myCompletedDelegates.Add(scriptType, delegates = new List<ActionCallback>());
			delegates.Add(completed);
		}

		private static void onCompleted(Manuscript script)
		{
			List<ActionCallback> delegates;
			if (!myCompletedDelegates.TryGetValue(script.getType(), out delegates))
				return;
			if (myScripts.Exists(other => other.getType() == script.getType() && !other.isCompleted()))
				return;
			myCompletedDelegates.Remove(script.getType());
			foreach (ActionCallback completed in delegates)
				completed();
		}

		/// <summary>Starts the scripts waiting whose type is on, when scripts may start.</summary>
		public static void update()
		{
			if (!myIsExecutionAllowed)
				return;
			foreach (Manuscript script in myScripts.ToArray())
				if (!script.isStarted() && isEnabledScriptsForType(script.getType()))
					script.start();
		}
	}
}
