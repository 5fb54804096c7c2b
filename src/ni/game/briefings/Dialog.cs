using System.Collections.Generic;
using App.Settings;
using ni.serialization;
using ni.ui;
using ni.utils;
using Synchronization;

namespace ni.game.briefings
{
	/// <summary>
	/// A dialog of a level: its lines (each a speaker and a text) shown one at a time in the game's
	/// dialog window, each for the frame time ("frameTime", ms) or until the window's "NextButton"
	/// is pressed. After the last line the dialog has finished and its handlers run.
	/// </summary>
	public class Dialog
	{
		private readonly List<KeyValuePair<string, string>> myLines = new List<KeyValuePair<string, string>>();
		private readonly List<HookHandler> myHandlers = new List<HookHandler>();
		private readonly int myFrameTime;
		private int myCurrentFrame;
		private BaseDialogWindow myWindow;
		private ScheduledJob myJob;
		public bool myIsFinished;

		public Dialog(JsonSerializer data)
		{
			myFrameTime = data.getInt("frameTime", 3000);
			JsonSerializer.Array lines = data.getArray("lines");
			for (int i = 0; lines != null && i < lines.size(); i++)
				myLines.Add(new KeyValuePair<string, string>(lines.getItem(i).getString("speaker", ""), lines.getItem(i).getString("text", "")));
		}

		public void addHandler(HookHandler handler)
		{
			myHandlers.Add(handler);
		}

		public void resetCurrentFrame()
		{
			myCurrentFrame = 0;
		}

		public void start()
		{
			myIsFinished = false;
			if (myWindow == null || !myWindow.isAlive())
			{
				myWindow = GameContext.getGame().createDialogWindow();
				ni.game.based.ui.NIButton next = myWindow.getChildByName<ni.game.based.ui.NIButton>("NextButton");
				if (next != null)
					next.addListener(button => nextFrame());
			}
			showFrame();
		}

		private void showFrame()
		{
			cancelJob();
			if (myCurrentFrame >= myLines.Count)
			{
				finish();
				return;
			}
			myWindow.showLine(myLines[myCurrentFrame].Key, myLines[myCurrentFrame].Value);
			myJob = GameContext.jobScheduler.schedule(myFrameTime, nextFrame, "DialogFrameJob");
		}

		private void nextFrame()
		{
			myCurrentFrame++;
			showFrame();
		}

		/// <summary>Ends the dialog: the window closes and the handlers run.</summary>
		public void finish()
		{
			if (myIsFinished)
				return;
			myIsFinished = true;
			destroy();
			foreach (HookHandler handler in myHandlers.ToArray())
				handler();
		}

		/// <summary>Stops the wait for the next line.</summary>
		public void cancelJob()
		{
			GameContext.jobScheduler.cancel(myJob);
			myJob = null;
		}

		/// <summary>Closes the dialog's window.</summary>
		public void destroy()
		{
			cancelJob();
			if (myWindow != null && myWindow.isAlive())
				myWindow.destroy();
			myWindow = null;
		}
	}
}
