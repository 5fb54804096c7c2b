// Stand-in for the Unity engine: where the application keeps its saved files.
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		/// <summary>A folder beside the build; a test may point it elsewhere.</summary>
		public static string persistentDataPath = Path.Combine(System.AppContext.BaseDirectory, "PersistentData");
	}
}
