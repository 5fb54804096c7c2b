// Stand-in for the Unity engine: the screen's size in pixels.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width = 1024;
		public static int height = 768;
		public static bool fullScreen;

		public static void SetResolution(int w, int h, bool full)
		{
			width = w;
			height = h;
			fullScreen = full;
		}
	}
}
