namespace rescueteam.ui
{
	/// <summary>
	/// The popup that closes a won level, with its buttons' layout actions.
	/// </summary>
	public class LevelWinPopup : ni.ui.UIWindowBaseObject
	{
		public void show()
		{
			showNow();
		}
	}
}
