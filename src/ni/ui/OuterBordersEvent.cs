using ni.events;

namespace ni.ui
{
	/// <summary>
	/// Sent when the borders around the play area are to show.
	/// </summary>
	public class OuterBordersEvent : AbstractEvent
	{
	}
}
