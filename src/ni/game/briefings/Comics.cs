using System.Collections.Generic;
using App.Settings;
using ni.game.based;
using ni.game.based.ui;
using ni.serialization;
using ni.ui;
using ni.utils.str;
using Synchronization;

namespace ni.game.briefings
{
	/// <summary>
	/// A comic told before or after a level: its frames (pictures) shown one at a time in a frame
	/// popup (Data/Windows/ComicsFrame, its "Picture" and "NextButton"); the next button goes on,
	/// and after the last frame the comic has completed.
	/// </summary>
	public class Comics
	{
		private static readonly Str str_DataWindows_ComicsFrame = Str.create("Data/Windows/ComicsFrame");

		private readonly List<string> myFrames = new List<string>();
		private JobCallback myCompleted;
		private UIWindowBaseObject myFramePopup;
		private int myCurrentFrame;

		public Comics(JsonSerializer.Array frames)
		{
			for (int i = 0; frames != null && i < frames.size(); i++)
				myFrames.Add(frames.getValue(i));
		}

		public void onComplete(JobCallback completed)
		{
			myCompleted = completed;
		}

		public void start()
		{
			myCurrentFrame = 0;
			myFramePopup = GameContext.windowManager.openWindow<UIWindowBaseObject>(str_DataWindows_ComicsFrame, WindowType.Popup);
			NIButton next = myFramePopup.getChildByName<NIButton>("NextButton");
			if (next != null)
				next.addListener(button => nextFrame());
			showFrame();
		}

		private void showFrame()
		{
			if (myCurrentFrame >= myFrames.Count)
			{
				if (myCompleted != null)
					myCompleted();
				return;
			}
			SpriteObject picture = myFramePopup.getChildByName<SpriteObject>("Picture");
			if (picture != null)
				picture.setSprite(Str.create(myFrames[myCurrentFrame]));
		}

		private void nextFrame()
		{
			myCurrentFrame++;
			showFrame();
		}

		public void destroyFramePopup()
		{
			if (myFramePopup != null && myFramePopup.isAlive())
				myFramePopup.destroy();
			myFramePopup = null;
		}
	}
}
