namespace rescueteam.ui
{
	/// <summary>
	/// The window that changes the player.
	/// </summary>
	public class RescueTeamChangePlayerWindow : ni.ui.UIWindowBaseObject
	{
	}
}
