using Behaviours;
using ni.events;

namespace ni.game.logic.workqueue
{
	/// <summary>
	/// Sent when the work on an entity is done (the worker, when one did it).
	/// </summary>
	public class UnitFinishWorkEvent : AbstractEvent
	{
		public readonly GameEntity entity;
		public readonly GameEntity worker;

		public UnitFinishWorkEvent(GameEntity entity, GameEntity worker)
		{
			this.entity = entity;
			this.worker = worker;
		}
	}
}
