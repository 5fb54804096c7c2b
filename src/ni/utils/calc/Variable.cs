/*
 * An unchanging pair of an interned name and a comparable value; VariablesList matches entries by
 * comparing their names by reference.
 */
using System;
using ni.utils.str;

namespace ni.utils.calc
{
	/// <summary>
	/// A named value.
	/// </summary>
	public class Variable
	{
		private readonly Str myName;
		private readonly IComparable myValue;

		public Variable(Str name, IComparable value)
		{
			myName = name;
			myValue = value;
		}

		public Str getName()
		{
			return myName;
		}

		public IComparable getValue()
		{
			return myValue;
		}
	}
}
