using Behaviours;
using ni.events;

namespace ni.game.logic.workqueue
{
	/// <summary>
	/// Asks to cancel the queued work on an entity.
	/// </summary>
	public class CancelWorkOnItemEvent : AbstractEvent
	{
		public readonly GameEntity entity;
		public readonly AddEntityToQueueEvent workRequest;

		public CancelWorkOnItemEvent(GameEntity entity, AddEntityToQueueEvent workRequest)
		{
			this.entity = entity;
			this.workRequest = workRequest;
		}
	}
}
