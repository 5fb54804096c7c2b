// Stand-in for the Unity engine: log output goes to the console as it comes.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		/// <summary>Called with each logged line; the EngineHost keeps them.</summary>
		internal static event Action<LogType, string> logged;

		public static readonly Logger unityLogger = new Logger();

		public static void Log(object message) { write(LogType.Log, message); }
		public static void LogWarning(object message) { write(LogType.Warning, message); }
		public static void LogError(object message) { write(LogType.Error, message); }

		public static void LogException(Exception exception)
		{
			write(LogType.Exception, exception);
		}

		public static void DrawLine(Vector3 start, Vector3 end, Color color)
		{
		}

		private static void write(LogType type, object message)
		{
			if (!unityLogger.logEnabled)
				return;
			string text = (type == LogType.Log ? "" : type + ": ") + message;
			Console.WriteLine(text);
			if (logged != null)
				logged(type, text);
		}
	}

	public class Logger
	{
		public bool logEnabled = true;
	}

	public enum LogType
	{
		Error,
		Assert,
		Warning,
		Log,
		Exception
	}
}
