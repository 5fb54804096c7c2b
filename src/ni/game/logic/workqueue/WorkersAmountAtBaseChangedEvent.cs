using ni.events;
using ni.utils.str;

namespace ni.game.logic.workqueue
{
	/// <summary>
	/// Sent when the number of the role's workers waiting at their base has changed.
	/// </summary>
	public class WorkersAmountAtBaseChangedEvent : AbstractEvent
	{
		public readonly Str myRole;
		public readonly int myAmount;

		public WorkersAmountAtBaseChangedEvent(Str role, int amount)
		{
			myRole = role;
			myAmount = amount;
		}
	}
}
