using ni.events;
using ni.utils.str;

namespace ni.game.logic
{
	/// <summary>
	/// Sent when a booster starts (isStarted) or ends.
	/// </summary>
	public class BoosterEvent : AbstractEvent
	{
		public readonly Str boosterName;
		public readonly bool isStarted;
		public readonly bool isByPlayer;

		public BoosterEvent(Str boosterName, bool isStarted, bool isByPlayer)
		{
			this.boosterName = boosterName;
			this.isStarted = isStarted;
			this.isByPlayer = isByPlayer;
		}
	}
}
