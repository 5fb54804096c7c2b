using ni.events;
using ni.game.logic.features;

namespace ni.game.logic
{
	/// <summary>
	/// Asks the listeners of a trigger action to act when the condition passes.
	/// </summary>
	public class TriggerEvent : AbstractEvent
	{
		public readonly string TRIGGER_ACTION;
		public readonly Condition TRIGGER_CONDITION;

		public TriggerEvent(string action, Condition condition)
		{
			TRIGGER_ACTION = action;
			TRIGGER_CONDITION = condition;
		}
	}
}
