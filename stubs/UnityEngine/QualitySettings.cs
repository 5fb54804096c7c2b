// Stand-in for the Unity engine: the rendering quality settings, kept as set.
namespace UnityEngine
{
	public static class QualitySettings
	{
		public static int vSyncCount;
		private static int myQualityLevel;

		public static void SetQualityLevel(int index, bool applyExpensiveChanges)
		{
			myQualityLevel = index;
		}

		public static int GetQualityLevel()
		{
			return myQualityLevel;
		}
	}
}
