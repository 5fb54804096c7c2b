using Behaviours;
using ni.events;
using ni.utils.str;

namespace ni.game.logic.actions
{
	/// <summary>
	/// Sent when an entity gets a label.
	/// </summary>
	public class AddLabelActionEvent : AbstractEvent
	{
		public readonly Str label;
		public readonly GameEntity entity;

		public AddLabelActionEvent(Str label, GameEntity entity)
		{
			this.label = label;
			this.entity = entity;
		}
	}
}
