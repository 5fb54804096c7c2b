using Behaviours;
using ni.events;

namespace ni.game.based.messages
{
	/// <summary>
	/// Sent when the mouse leaves an entity.
	/// </summary>
	public class EntityHoverLeaveEvent : AbstractEvent
	{
		public readonly GameEntity entity;

		public EntityHoverLeaveEvent(GameEntity entity)
		{
			this.entity = entity;
		}
	}
}
