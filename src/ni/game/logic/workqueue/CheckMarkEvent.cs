using Behaviours;
using ni.events;

namespace ni.game.logic.workqueue
{
	/// <summary>
	/// Sent when an entity gets the check mark of queued work, or loses it because the work was
	/// cancelled.
	/// </summary>
	public class CheckMarkEvent : AbstractEvent
	{
		public readonly GameEntity targetEntity;
		public readonly bool isAdded;
		public readonly bool isCanceled;

		public CheckMarkEvent(GameEntity targetEntity, bool isAdded, bool isCanceled)
		{
			this.targetEntity = targetEntity;
			this.isAdded = isAdded;
			this.isCanceled = isCanceled;
		}
	}
}
