using Behaviours;
using ni.events;

namespace ni.game.logic.workqueue
{
	/// <summary>
	/// Sent when a worker base has been bound and registered with the work queue.
	/// </summary>
	public class WorkerBaseFeatureEvent : AbstractEvent
	{
		public readonly GameEntity entity;
		public readonly WorkerBaseFeature feature;

		public WorkerBaseFeatureEvent(GameEntity entity, WorkerBaseFeature feature)
		{
			this.entity = entity;
			this.feature = feature;
		}
	}
}
