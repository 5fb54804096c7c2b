using System;

namespace ni.utils
{
	public static class Guard
	{
		/// <summary>Throws with the message when the value a step needs is missing.</summary>
		public static void NullLocalVariable(object value, string message)
		{
			if (value == null)
				throw new ArgumentNullException(message);
		}
	}
}
