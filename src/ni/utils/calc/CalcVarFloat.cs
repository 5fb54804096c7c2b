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
		private float myValue;

		public CalcVarFloat(Str name, float defaultValue) : base(name)
		{
			myDefaultValue = defaultValue;
			myValue = defaultValue;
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
			setValue(myDefaultValue);
		}
	}
}
