/*
 * A handler typed to the event it is given by the bus.
 */
namespace ni.events
{
	public delegate void EventCallback<T>(T evt) where T : AbstractEvent;
}
