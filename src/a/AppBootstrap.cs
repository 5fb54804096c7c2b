using App.Settings;
using ni.events;
using UnityEngine;

namespace a
{
	/// <summary>
	/// The application's switches.
	/// </summary>
	public static class AppBootstrap
	{
		private static bool myIsGamePaused;
		private static bool myIsInBackground;
		/// <summary>The game's time in seconds, which stands still while the game is paused (GameContext.update moves it).</summary>
		internal static float gameSeconds;

		/// <summary>The time in seconds: the game's, which stands still while it is paused (true), or the application's (false).</summary>
		public static float getTime(bool isGameTime)
		{
			return isGameTime ? gameSeconds : Time.time;
		}

		/// <summary>Turns the log output on or off.</summary>
		public static void enableLogging(bool isEnabled)
		{
			Debug.unityLogger.logEnabled = isEnabled;
		}

		/// <summary>
		/// Pauses the game (the level's jobs wait) or lets it go on; a change of state sends
		/// PopupToggleEvent.
		/// </summary>
		public static void setGamePaused(bool isPaused)
		{
			if (myIsGamePaused == isPaused)
				return;
			myIsGamePaused = isPaused;
			GameContext.eventBus.fireEvent(new PopupToggleEvent());
		}

		public static bool isGamePaused()
		{
			return myIsGamePaused;
		}

		/// <summary>The application was paused or goes on (OnApplicationPause): the game pauses with it.</summary>
		public static void onGamePaused(bool isPaused)
		{
			if (isPaused)
				setGamePaused(true);
		}

		private static bool myCValue = true;

		/// <summary>A switch the level editor turns off when it comes on; nothing in the code reads it.</summary>
		public static void C(bool value)
		{
			myCValue = value;
		}

		/// <summary>Whether the application is behind other windows (it has lost the focus).</summary>
		public static void setInBackground(bool isInBackground)
		{
			myIsInBackground = isInBackground;
		}
	}
}
