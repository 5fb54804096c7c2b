using ni.events;

namespace ni.game.logic
{
	/// <summary>
	/// Sent when a trigger's condition comes true, with the trigger's action.
	/// </summary>
	public class TriggerCompletedEvent : AbstractEvent
	{
		public readonly string TRIGGER_ACTION;
		/// <summary>What the trigger's action is about (its "parameter"), or null.</summary>
		public readonly object myParameter;

		public TriggerCompletedEvent(string action, object parameter = null)
		{
			TRIGGER_ACTION = action;
			myParameter = parameter;
		}
	}
}
