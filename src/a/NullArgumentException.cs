/*
 * An ArgumentException subclass built from a message alone, which it passes on.
 */
using System;

namespace a
{
	public class NullArgumentException : ArgumentException
	{
		public NullArgumentException(string message) : base(message)
		{
		}
	}
}
