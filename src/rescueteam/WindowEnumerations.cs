using System;
using App.Settings;
using ni.ui;

namespace rescueteam
{
	/// <summary>
	/// The kinds of window, registered as WindowTypeEnum.
	/// </summary>
	public static class WindowEnumerations
	{
		public const string EnumName = "WindowTypeEnum";

		public static void Register()
		{
			foreach (string type in Enum.GetNames(typeof(WindowType)))
				GameContext.Set(EnumName, type);
		}
	}
}
