namespace rescueteam.ui
{
	/// <summary>
	/// The main menu: the current player's name ("UserNameText") and buttons whose layout actions
	/// go to the game's screens and boxes.
	/// </summary>
	public class MainMenuWindow : ni.ui.UIWindowBaseObject
	{
		public void setUserName(string userName)
		{
			setTextAsIs("UserNameText", userName);
		}
	}
}
