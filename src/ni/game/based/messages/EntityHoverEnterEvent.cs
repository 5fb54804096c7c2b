using Behaviours;
using ni.events;

namespace ni.game.based.messages
{
	/// <summary>
	/// Sent when the mouse comes over an entity.
	/// </summary>
	public class EntityHoverEnterEvent : AbstractEvent
	{
		public readonly GameEntity entity;

		public EntityHoverEnterEvent(GameEntity entity)
		{
			this.entity = entity;
		}
	}
}
