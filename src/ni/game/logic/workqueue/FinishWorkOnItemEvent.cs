using Behaviours;
using ni.events;

namespace ni.game.logic.workqueue
{
	/// <summary>
	/// Sent when a worker has finished its work on the entity.
	/// </summary>
	public class FinishWorkOnItemEvent : AbstractEvent
	{
		public readonly GameEntity myWorker;
		public readonly GameEntity myEntity;

		public FinishWorkOnItemEvent(GameEntity worker, GameEntity entity)
		{
			myWorker = worker;
			myEntity = entity;
		}
	}
}
