// Stand-in for the Unity engine: immediate-mode GUI labels, kept for the frame's screen print.
namespace UnityEngine
{
	public static class GUI
	{
		public static void Label(Rect position, string text, GUIStyle style)
		{
			EngineHost.addLabel(position, text);
		}

		public static void Label(Rect position, string text)
		{
			EngineHost.addLabel(position, text);
		}
	}

	public class GUIStyle
	{
		public int fontSize;
		public GUIStyleState normal = new GUIStyleState();
	}

	public class GUIStyleState
	{
		public Color textColor;
	}
}
