using Behaviours;
using ni.events;

namespace ni.game.logic.workqueue
{
	/// <summary>
	/// Sent when a worker base has been bound and registered with the work queue.
	/// </summary>
	public class WorkerBaseFeatureEvent : AbstractEvent
	{
		public readonly GameEntity myWorker;
		public readonly WorkerBaseFeature myWorkerBaseFeature;

		public WorkerBaseFeatureEvent(GameEntity entity, WorkerBaseFeature feature)
		{
			myWorker = entity;
			myWorkerBaseFeature = feature;
		}
	}
}
