/*
 * Holds a float: anything set is run through TypeConvert.asFloat, so the text "2.5" is stored as
 * 2.5 and a value that is not a number is stored as 0.
 */
using ni.utils.math;
using ni.utils.str;

namespace ni.utils.calc
{
	/// <summary>
	/// A number variable.
	/// </summary>
	public class CalcVarFloat : CalcVarBase
	{
		private readonly float myDefaultValue;
		private readonly string myDescription;
		private float myValue;

		public CalcVarFloat(Str name, float value, float defaultValue, string description) : base(name)
		{
			myValue = value;
			myDefaultValue = defaultValue;
			myDescription = description;
		}

		/// <summary>A number variable whose default is 0.</summary>
		public CalcVarFloat(Str name, float value) : this(name, value, 0f, string.Empty)
		{
		}

		public override object getValue()
		{
			return myValue;
		}

		protected override void storeValue(object value)
		{
			myValue = TypeConvert.asFloat(value);
		}

		public override void setDefaultValue()
		{
			// This goes through setValue, so listeners hear the reset when the value differs from
			// the default.
			setValue(myDefaultValue);
		}

		public override object getDefaultValue()
		{
			return myDefaultValue;
		}
	}
}
