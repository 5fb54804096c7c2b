using Behaviours;
using ni.events;

namespace ni.game.logic.workqueue
{
	/// <summary>
	/// Sent when the work on the entity has started.
	/// </summary>
	public class StartWorkOnItemEvent : AbstractEvent
	{
		public readonly GameEntity myEntity;

		public StartWorkOnItemEvent(GameEntity entity)
		{
			myEntity = entity;
		}
	}
}
