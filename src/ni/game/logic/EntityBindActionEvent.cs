using Behaviours;
using ni.events;

namespace ni.game.logic
{
	/// <summary>
	/// Sent when an entity has been bound to its object's descriptor and its features.
	/// </summary>
	public class EntityBindActionEvent : AbstractEvent
	{
		public readonly GameEntity entity;

		public EntityBindActionEvent(GameEntity entity)
		{
			this.entity = entity;
		}
	}
}
