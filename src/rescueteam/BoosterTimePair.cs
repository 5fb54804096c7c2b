using ni.utils.str;

namespace rescueteam
{
	/// <summary>
	/// A booster of the level and when it becomes available, in milliseconds.
	/// </summary>
	public class BoosterTimePair
	{
		public Str boosterName;
		public long timeToEnable;
	}
}
