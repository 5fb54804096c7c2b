using App.Settings;
using ni.game.based;
using ni.utils;
using Synchronization;

namespace ni.ui.tooltips.InfoPopups
{
	/// <summary>
	/// When a popup shows and hides: a show comes after the show timeout (hiding at once what was
	/// showing), a hide after the hide timeout or at once when forced; a new show or hide drops the
	/// one waiting. For the fade time after each show or hide, updates of the popup's content are
	/// locked. Nothing runs once the owner is destroyed; destroy drops what waits, and the timing
	/// can still be used afterwards.
	/// </summary>
	public class PopupTiming
	{
		private readonly BaseObject myOwner;
		private readonly int myShowTimeout;
		private readonly int myHideTimeout;
		private readonly int myFadeMilliseconds;
		private ScheduledJob myWaitingJob;
		private ScheduledJob myUnlockJob;
		private bool myIsShown;
		private bool myIsLocked;

		/// <param name="fadeTime">The fade of a show or hide, in seconds.</param>
		public PopupTiming(BaseObject owner, int showTimeout, int hideTimeout, float fadeTime)
		{
			myOwner = owner;
			myShowTimeout = showTimeout;
			myHideTimeout = hideTimeout;
			myFadeMilliseconds = (int)(fadeTime * 1000f);
		}

		/// <summary>Whether updates of the content wait: a show or hide is fading.</summary>
		public bool LockUpdates
		{
			get { return myIsLocked; }
		}

		/// <summary>Hides what shows (hide), then shows after the timeout (the show timeout when negative).</summary>
		public void queueShowPopup(HookHandler show, HookHandler hide, int showTimeout = -1)
		{
			drop();
			if (myIsShown)
				run(false, hide);
			wait(showTimeout < 0 ? myShowTimeout : showTimeout, true, show);
		}

		/// <summary>Hides at once when forced, else after the timeout (the hide timeout when negative); a show still waiting is dropped.</summary>
		public void queueHidePopup(bool forcedHide, HookHandler hide, int hideTimeout = -1)
		{
			drop();
			if (forcedHide)
				run(false, hide);
			else if (myIsShown)
				wait(hideTimeout < 0 ? myHideTimeout : hideTimeout, false, hide);
		}

		public void destroy()
		{
			drop();
			GameContext.jobScheduler.cancel(myUnlockJob);
			myIsLocked = false;
		}

		private void wait(int timeout, bool isShow, HookHandler handler)
		{
			myWaitingJob = GameContext.jobScheduler.schedule(timeout, delegate
			{
				myWaitingJob = null;
				if (myOwner.isAlive())
					run(isShow, handler);
			}, isShow ? "showPopup" : "hidePopup");
		}

		private void run(bool isShow, HookHandler handler)
		{
			myIsShown = isShow;
			myIsLocked = true;
			GameContext.jobScheduler.cancel(myUnlockJob);
			myUnlockJob = GameContext.jobScheduler.schedule(myFadeMilliseconds, delegate { myIsLocked = false; }, "unlockPopup");
			handler();
		}

		private void drop()
		{
			GameContext.jobScheduler.cancel(myWaitingJob);
			myWaitingJob = null;
		}
	}
}
