namespace ni.events
{
	/// <summary>
	/// Sent when the current player changes.
	/// </summary>
	public class ChangePlayerEvent : AbstractEvent
	{
	}
}
