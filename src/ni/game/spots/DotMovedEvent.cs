using ni.events;

namespace ni.game.spots
{
	/// <summary>
	/// Sent when the level editor has moved a dot to its new position.
	/// </summary>
	public class DotMovedEvent : AbstractEvent
	{
		public readonly Dot dot;

		public DotMovedEvent(Dot dot)
		{
			this.dot = dot;
		}
	}
}
