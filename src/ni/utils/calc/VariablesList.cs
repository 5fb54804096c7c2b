using System;
using System.Collections.Generic;
using ni.utils.str;

namespace ni.utils.calc
{
	/// <summary>
	/// Named values in the order they were added; adding a name again replaces its value.
	/// </summary>
	public class VariablesList
	{
		private readonly List<Variable> myVariables = new List<Variable>();

		public void addVariable(Variable variable)
		{
			myVariables.RemoveAll(v => v.getName() == variable.getName());
			myVariables.Add(variable);
		}

		/// <summary>The value under the name, or null.</summary>
		public object getVariableValue(Str name)
		{
			foreach (Variable variable in myVariables)
				if (variable.getName() == name)
					return variable.getValue();
			return null;
		}

		public void forEach(Action<Variable> action)
		{
			foreach (Variable variable in myVariables.ToArray())
				action(variable);
		}
	}
}
