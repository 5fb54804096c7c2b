/*
 * Loads the logic variables from Config/variables once, in the constructor, and keeps three views
 * of them: the list in file order, an index by name and an index by group. Every lookup by name
 * goes through tryGetVariable; getVariable turns a miss into VariableNotFoundException, and the
 * value, set and default methods all use getVariable. The get methods return new lists, so callers
 * can change what they get without changing the manager's lists, though the variables in them are
 * the manager's own.
 */
using System;
using System.Collections.Generic;
using ni.serialization;
using ni.utils.calc;
using ni.utils.str;

namespace ni.game.logic
{
	/// <summary>
	/// The game's logic variables, declared in Config/variables: each with its name, default value,
	/// the groups it belongs to and its type ("int" for a whole number, a number otherwise).
	/// </summary>
	public class LogicManager
	{
		/// <summary>
		/// Carries the missing name in myVarName, so a catcher can tell which variable was asked
		/// for without parsing the message.
		/// </summary>
		public class VariableNotFoundException : Exception
		{
			public readonly Str myVarName;

			public VariableNotFoundException(Str varName) : base("logic variable not found: " + varName)
			{
				myVarName = varName;
			}
		}

		/// <summary>
		/// Keeps the order of the file, which getVariables() hands back.
		/// </summary>
		private readonly List<CalcVarBase> myVariables = new List<CalcVarBase>();
		/// <summary>
		/// Filled with Add, so a second variable with a name already taken throws ArgumentException
		/// and the constructor fails.
		/// </summary>
		private readonly Dictionary<Str, CalcVarBase> myByName = new Dictionary<Str, CalcVarBase>();
		/// <summary>
		/// A variable goes into a group once for each time the group appears in its "groups" list,
		/// so a repeated group name lists it twice.
		/// </summary>
		private readonly Dictionary<Str, List<CalcVarBase>> myGroups = new Dictionary<Str, List<CalcVarBase>>();

		public LogicManager()
		{
			JsonSerializer.Array variables = JsonSerializer.createFromTextFile(Str.create("Config/variables"), true).getArray("variables");
			for (int i = 0; i < variables.size(); i++)
			{
				JsonSerializer item = variables.getItem(i);
				// A missing "value" gives 0; the value read here becomes both the current value
				// and the default of the variable.
				float value = item.getFloat("value", 0f);
				// Only the exact type "int" makes a whole-number variable; a missing or any other
				// type makes a float. The int cast truncates toward zero, so 2.7 gives 2 and -2.7
				// gives -2. Only float variables keep a "description".
				CalcVarBase variable = item.getString("type", "float") == "int"
					? new CalcVarInt(item.getStr("name"), (int)value, (int)value)
					: new CalcVarFloat(item.getStr("name"), value, value, item.getString("description", ""));
				myVariables.Add(variable);
				myByName.Add(variable.getName(), variable);
				JsonSerializer.Array groups = item.getArray("groups");
				// The null check lets a variable declare no groups at all.
				for (int j = 0; groups != null && j < groups.size(); j++)
				{
					Str group = Str.create(groups.getValue(j));
					if (!myGroups.ContainsKey(group))
						myGroups.Add(group, new List<CalcVarBase>());
					myGroups[group].Add(variable);
				}
			}
		}

		public List<CalcVarBase> getVariables()
		{
			return new List<CalcVarBase>(myVariables);
		}

		/// <summary>The variables of the group; empty for a group no variable is in.</summary>
		public List<CalcVarBase> getVariables(Str group)
		{
			List<CalcVarBase> variables;
			// An unknown group gives a new empty list rather than null, so callers can loop over
			// the result at once.
			return myGroups.TryGetValue(group, out variables) ? new List<CalcVarBase>(variables) : new List<CalcVarBase>();
		}

		public int getVariableValueAsInt(Str name)
		{
			// Reads the value as a float and then truncates it, so 3.9 gives 3 and -3.9 gives -3.
			return (int)ni.utils.math.TypeConvert.asFloat(getVariable(name).getValue());
		}

		public CalcVarBase getVariable(Str name)
		{
			CalcVarBase variable = tryGetVariable(name);
			if (variable == null)
				throw new VariableNotFoundException(name);
			return variable;
		}

		/// <summary>The variable of the name, or null.</summary>
		public CalcVarBase tryGetVariable(Str name)
		{
			CalcVarBase variable;
			// Checks for null first because Dictionary.TryGetValue throws ArgumentNullException on
			// a null key; this way a null name gives null, and getVariable then throws
			// VariableNotFoundException.
			return name != null && myByName.TryGetValue(name, out variable) ? variable : null;
		}

		public void setVariableValue(Str name, object value)
		{
			getVariable(name).setValue(value);
		}

		public object getVariableDefaultValue(Str name)
		{
			return getVariable(name).getDefaultValue();
		}
	}
}
