namespace ni.events
{
	/// <summary>
	/// The base of every event sent through the event bus.
	/// </summary>
	public abstract class AbstractEvent
	{
	}
}
