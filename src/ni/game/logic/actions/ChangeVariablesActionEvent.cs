using Behaviours;
using ni.events;

namespace ni.game.logic.actions
{
	/// <summary>
	/// Sent when a change-variables action has changed its variables for an entity.
	/// </summary>
	public class ChangeVariablesActionEvent : AbstractEvent
	{
		public readonly ChangeVariablesAction action;
		public readonly GameEntity entity;

		public ChangeVariablesActionEvent(ChangeVariablesAction action, GameEntity entity)
		{
			this.action = action;
			this.entity = entity;
		}
	}
}
