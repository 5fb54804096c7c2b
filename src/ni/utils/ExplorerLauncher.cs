using UnityEngine;

namespace ni.utils
{
	/// <summary>
	/// Opens a folder in the system's file browser. The file browser is the host's: here the
	/// folder asked for is only recorded (openedFolder) and logged.
	/// </summary>
	public static class ExplorerLauncher
	{
		/// <summary>The folder asked for last, or null.</summary>
		public static string openedFolder;

		public static void openFolder(string folder)
		{
			openedFolder = folder;
			Debug.Log("open folder: " + folder);
		}
	}
}
