using ni.events;
using UnityEngine;

namespace ni.utils.messages
{
	/// <summary>
	/// Sent for each key that goes down in a frame.
	/// </summary>
	public class KeyDownEvent : AbstractEvent
	{
		public KeyCode myKeyCode;

		public KeyDownEvent(KeyCode keyCode)
		{
			myKeyCode = keyCode;
		}
	}
}
