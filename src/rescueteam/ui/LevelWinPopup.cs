using App.Settings;
using ni.game.based;

namespace rescueteam.ui
{
	/// <summary>
	/// The popup that closes a won level, with its buttons' layout actions; it goes with the level.
	/// </summary>
	public class LevelWinPopup : ni.ui.UIWindowBaseObject
	{
		protected override void onCreated()
		{
			base.onCreated();
			GameContext.eventBus.registerListener<LevelUnLoadedEvent>(evt => hideNow());
		}

		public void show()
		{
			showNow();
		}
	}
}
