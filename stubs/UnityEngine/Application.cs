// Stand-in for the Unity engine: where the application keeps its saved files.
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		/// <summary>A folder beside the build; a test may point it elsewhere.</summary>
		public static string persistentDataPath = Path.Combine(System.AppContext.BaseDirectory, "PersistentData");

		/// <summary>The name the game's window carries before the game names it.</summary>
		public static string productName = "Program";

		/// <summary>Never the engine's editor here.</summary>
		public static bool isEditor
		{
			get { return false; }
		}

		/// <summary>The frame rate asked for (-1 the platform's own); the stand-in steps its frames itself.</summary>
		public static int targetFrameRate = -1;
	}
}
