using System.Collections.Generic;
using ni.utils.str;

namespace ni.manuscript
{
	/// <summary>
	/// Runs the game's scripts; the scripts of a type may be turned off and on again.
	/// </summary>
	public static class ManuscriptEngine
	{
		private static readonly HashSet<Str> myDisabledTypes = new HashSet<Str>();

		public static void enableScriptsForType(Str scriptType, bool isEnabled)
		{
			if (isEnabled)
				myDisabledTypes.Remove(scriptType);
			else
				myDisabledTypes.Add(scriptType);
		}

		public static bool isEnabledScriptsForType(Str scriptType)
		{
			return !myDisabledTypes.Contains(scriptType);
		}
	}
}
