using ni.events;
using ni.utils.str;

namespace ni.game.logic.workqueue
{
	/// <summary>
	/// Sent when a worker of the role sets off from its base.
	/// </summary>
	public class BoeingMedEvacRelocation : AbstractEvent
	{
		public readonly Str role;

		public BoeingMedEvacRelocation(Str role)
		{
			this.role = role;
		}
	}
}
