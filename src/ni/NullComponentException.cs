using System;

namespace ni
{
	/// <summary>
	/// An entity or object lacks a component the code needs.
	/// </summary>
	public class NullComponentException : Exception
	{
		public NullComponentException(string message) : base(message)
		{
		}
	}
}
