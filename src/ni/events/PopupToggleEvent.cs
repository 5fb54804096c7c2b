namespace ni.events
{
	/// <summary>
	/// Sent when the game is paused or goes on again (AppBootstrap.isGamePaused() tells which).
	/// </summary>
	public class PopupToggleEvent : AbstractEvent
	{
	}
}
