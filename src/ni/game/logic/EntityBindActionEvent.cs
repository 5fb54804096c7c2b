using Behaviours;
using ni.events;

namespace ni.game.logic
{
	/// <summary>
	/// Sent when an entity has been bound to its object's descriptor and its features (myIsBind), or
	/// unbound from them.
	/// </summary>
	public class EntityBindActionEvent : AbstractEvent
	{
		public readonly GameEntity myEntity;
		public readonly bool myIsBind;

		public EntityBindActionEvent(GameEntity entity, bool isBind = true)
		{
			myEntity = entity;
			myIsBind = isBind;
		}
	}
}
