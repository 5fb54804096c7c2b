using System;
using UnityEngine;

namespace ni.utils.debug
{
	/// <summary>
	/// Reports the errors the game goes on after, with what went wrong and how to fix it, to the log.
	/// </summary>
	public class ExceptionManager
	{
		public void registerException(Exception exception, string message)
		{
			addException(exception, message, "");
		}

		public void addException(Exception exception, string message, string fix)
		{
			Debug.LogError((message.Length > 0 ? message + ": " : "") + (fix.Length > 0 ? "(" + fix + ") " : "") + exception);
		}
	}
}
