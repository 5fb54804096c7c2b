namespace ni.events
{
	/// <summary>
	/// Sent when the game's mode of play is set.
	/// </summary>
	public class GameplayModeEvent : AbstractEvent
	{
	}
}
