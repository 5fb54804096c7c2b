using ni.events;

namespace ni.ui
{
	/// <summary>
	/// Sent when the screen's size, or what it shows of the world, has changed.
	/// </summary>
	public class ScreenSizeChangedEvent : AbstractEvent
	{
	}
}
