using ni.utils.str;
using Synchronization;
using UnityEngine;

namespace ni.ui.shortcuts
{
	/// <summary>
	/// A key with its modifiers (Control, Alt, Shift: held exactly so) that runs an action when it goes
	/// down and the condition holds (null: always); a repeated one runs on every frame it is held. The
	/// release action runs when the key comes up after the action has run.
	/// </summary>
	public class Shortcut
	{
		public readonly KeyCode myKey;
		public readonly Str myName;
		public readonly bool myIsControl;
		public readonly bool myIsAlt;
		public readonly bool myIsShift;
		public readonly ActionCallback myAction;
		public readonly ArrivalCondition myCondition;
		public readonly bool myIsRepeated;
		public readonly ActionCallback myReleaseAction;
		private bool myHasRun;

		public Shortcut(KeyCode key, Str name, bool isControl, bool isAlt, bool isShift, ActionCallback action, ArrivalCondition condition, bool isRepeated, ActionCallback releaseAction = null)
		{
			myKey = key;
			myName = name;
			myIsControl = isControl;
			myIsAlt = isAlt;
			myIsShift = isShift;
			myAction = action;
			myCondition = condition;
			myIsRepeated = isRepeated;
			myReleaseAction = releaseAction;
		}

		/// <summary>Runs the action or the release action as this frame's keys ask.</summary>
		public void update(WindowManager keys)
		{
			if (myHasRun && Input.GetKeyUp(myKey))
			{
				myHasRun = false;
				if (myReleaseAction != null)
					myReleaseAction();
			}
			if (keys.isAnyControlPressed() != myIsControl || keys.isAnyAltPressed() != myIsAlt || keys.isAnyShiftPressed() != myIsShift)
				return;
			bool pressed = myIsRepeated ? Input.GetKey(myKey) : Input.GetKeyDown(myKey);
			if (pressed && (myCondition == null || myCondition()))
			{
				myHasRun = true;
				myAction();
			}
		}
	}
}
