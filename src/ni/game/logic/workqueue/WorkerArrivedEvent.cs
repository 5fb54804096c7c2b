using Behaviours;
using ni.events;

namespace ni.game.logic.workqueue
{
	/// <summary>
	/// Sent when a worker sent without a work of actors has come to the entity.
	/// </summary>
	public class WorkerArrivedEvent : AbstractEvent
	{
		public readonly GameEntity myWorker;
		public readonly GameEntity myEntity;

		public WorkerArrivedEvent(GameEntity worker, GameEntity entity)
		{
			myWorker = worker;
			myEntity = entity;
		}
	}
}
