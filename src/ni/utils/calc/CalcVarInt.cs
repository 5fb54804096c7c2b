using ni.utils.math;
using ni.utils.str;

namespace ni.utils.calc
{
	/// <summary>
	/// A whole-number variable: a value set to it is cut to a whole number.
	/// </summary>
	public class CalcVarInt : CalcVarBase
	{
		private readonly int myDefaultValue;
		private int myValue;

		public CalcVarInt(Str name, int value, int defaultValue) : base(name)
		{
			myValue = value;
			myDefaultValue = defaultValue;
		}

		public override object getValue()
		{
			return myValue;
		}

		protected override void storeValue(object value)
		{
			myValue = TypeConvert.asInt(value);
		}

		public override void setDefaultValue()
		{
			setValue(myDefaultValue);
		}

		public override object getDefaultValue()
		{
			return myDefaultValue;
		}
	}
}
