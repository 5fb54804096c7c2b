using Behaviours;
using ni.events;

namespace ni.game.based.messages
{
	/// <summary>
	/// Sent when the hover of an entity is to end (its target).
	/// </summary>
	public class EntityHoverEvent : AbstractEvent
	{
		public readonly GameEntity target;

		public EntityHoverEvent(GameEntity target)
		{
			this.target = target;
		}
	}
}
