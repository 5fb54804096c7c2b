using ni.events;

namespace ni.game.spots
{
	/// <summary>
	/// Sent when a dot is picked in the level editor.
	/// </summary>
	public class DotSelectedEvent : AbstractEvent
	{
		public readonly Dot dot;

		public DotSelectedEvent(Dot dot)
		{
			this.dot = dot;
		}
	}
}
