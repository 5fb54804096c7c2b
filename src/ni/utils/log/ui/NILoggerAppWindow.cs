using System.IO;
using UnityEngine;

namespace ni.utils.log.ui
{
	public static class NILoggerAppWindow
	{
		/// <summary>The folder of the game's logs (Logs under the saved files), made when missing.</summary>
		public static string getOrCreateLogsDir()
		{
			string folder = Path.Combine(Application.persistentDataPath, "Logs");
			Directory.CreateDirectory(folder);
			return folder;
		}
	}
}
