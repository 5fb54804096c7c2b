using ni.events;

namespace ni.game.logic
{
	/// <summary>
	/// Sent when a trigger's condition comes true, with the trigger's action.
	/// </summary>
	public class TriggerCompletedEvent : AbstractEvent
	{
		public readonly string TRIGGER_ACTION;

		public TriggerCompletedEvent(string action)
		{
			TRIGGER_ACTION = action;
		}
	}
}
