using ni.events;

namespace ni.utils.messages
{
	/// <summary>
	/// Sent when a mouse button goes down: the left one, or another (isLeftButtonClick false).
	/// </summary>
	public class MouseClickEvent : AbstractEvent
	{
		public bool isLeftButtonClick;

		public MouseClickEvent(bool isLeftButtonClick = true)
		{
			this.isLeftButtonClick = isLeftButtonClick;
		}
	}
}
