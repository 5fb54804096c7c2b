using ni.events;
using ni.utils.str;

namespace ni.game.logic
{
	/// <summary>
	/// Sent when a booster can be used.
	/// </summary>
	public class BoosterAvailableEvent : AbstractEvent
	{
		public readonly Str boosterName;

		public BoosterAvailableEvent(Str boosterName)
		{
			this.boosterName = boosterName;
		}
	}
}
