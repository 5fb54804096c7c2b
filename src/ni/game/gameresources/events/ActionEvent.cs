using ni.events;

namespace ni.game.gameresources.events
{
	/// <summary>
	/// A named action, such as "PLAY_LEVEL_5" or "messageGodBoxCreated", with optional data.
	/// </summary>
	public class ActionEvent : AbstractEvent
	{
		public readonly string ACTION;
		public readonly object data;

		public ActionEvent(string action, object data = null)
		{
			ACTION = action;
			this.data = data;
		}
	}
}
