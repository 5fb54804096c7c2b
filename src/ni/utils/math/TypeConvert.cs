using System;
using System.Globalization;

namespace ni.utils.math
{
	public static class TypeConvert
	{
		/// <summary>A number, or a text holding one, as a float; anything else is 0.</summary>
		public static float asFloat(object value)
		{
			if (value is string text)
			{
				float result;
				return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : 0f;
			}
			if (value is IConvertible)
				return Convert.ToSingle(value, CultureInfo.InvariantCulture);
			return 0f;
		}

		/// <summary>As asFloat, cut to a whole number.</summary>
		public static int asInt(object value)
		{
			return (int)asFloat(value);
		}
	}
}
