// Stand-in for the Unity engine: frame time, advanced by a fixed step per frame so that runs repeat.
namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static float unscaledDeltaTime { get { return deltaTime; } }
		public static int frameCount { get; internal set; }
		public static float timeScale = 1f;
	}
}
