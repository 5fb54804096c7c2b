using ni.events;

namespace ni.game.logic.workqueue
{
	/// <summary>
	/// Sent when work cannot be done: no passable path, or too few resources.
	/// </summary>
	public class CantDoActionsEvent : AbstractEvent
	{
		public readonly AddEntityToQueueEvent workRequest;

		public CantDoActionsEvent(AddEntityToQueueEvent workRequest)
		{
			this.workRequest = workRequest;
		}
	}
}
