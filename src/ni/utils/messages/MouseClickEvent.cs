using ni.events;

namespace ni.utils.messages
{
	/// <summary>
	/// Sent when the mouse is clicked.
	/// </summary>
	public class MouseClickEvent : AbstractEvent
	{
	}
}
