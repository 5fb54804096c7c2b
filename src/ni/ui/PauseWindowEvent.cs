using ni.events;

namespace ni.ui
{
	/// <summary>
	/// Sent when the pause window opens (isOpen) and after it has closed.
	/// </summary>
	public class PauseWindowEvent : AbstractEvent
	{
		public readonly bool isOpen;

		public PauseWindowEvent(bool isOpen)
		{
			this.isOpen = isOpen;
		}
	}
}
