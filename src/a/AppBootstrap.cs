using UnityEngine;

namespace a
{
	/// <summary>
	/// The application's switches.
	/// </summary>
	public static class AppBootstrap
	{
		/// <summary>Turns the log output on or off.</summary>
		public static void enableLogging(bool isEnabled)
		{
			Debug.unityLogger.logEnabled = isEnabled;
		}
	}
}
