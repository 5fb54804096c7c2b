using App.Settings;
using ni.events;
using ni.game.based;

namespace rescueteam.ui
{
	/// <summary>
	/// The popup that closes a won level, with its buttons' layout actions; it goes with the level.
	/// </summary>
	public class LevelWinPopup : ni.ui.UIWindowBaseObject
	{
		public void show()
		{
			showNow();
			IListenerHolder unloaded = null;
			unloaded = GameContext.eventBus.registerListener<LevelUnLoadedEvent>(evt =>
			{
				unloaded.unlisten();
				hideNow();
			});
		}
	}
}
