using System.Diagnostics;

namespace ni.utils
{
	public static class ExplorerLauncher
	{
		/// <summary>Opens the folder in the system's file browser.</summary>
		public static void openFolder(string folder)
		{
			Process.Start(new ProcessStartInfo(folder) { UseShellExecute = true });
		}
	}
}
