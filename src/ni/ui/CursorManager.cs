using System.Collections.Generic;

namespace ni.ui
{
	/// <summary>
	/// The game's own mouse cursor: its animation frames, and which one shows (-1: the system's).
	/// </summary>
	public class CursorManager
	{
		private readonly List<string> myFrames = new List<string>();
		private int myCursor = -1;

		public void readCursorTextures(List<string> frames)
		{
			myFrames.Clear();
			myFrames.AddRange(frames);
		}

		public void setCursor(int index)
		{
			myCursor = index;
		}

		public void resetCursor()
		{
			myCursor = -1;
		}
	}
}
