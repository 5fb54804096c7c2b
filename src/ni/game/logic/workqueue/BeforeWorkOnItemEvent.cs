using Behaviours;
using ni.events;

namespace ni.game.logic.workqueue
{
	/// <summary>
	/// Sent when every worker of a work has come and the work on the entity is about to start.
	/// </summary>
	public class BeforeWorkOnItemEvent : AbstractEvent
	{
		public readonly GameEntity myEntity;

		public BeforeWorkOnItemEvent(GameEntity entity)
		{
			myEntity = entity;
		}
	}
}
