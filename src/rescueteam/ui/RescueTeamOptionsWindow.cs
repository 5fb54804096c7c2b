namespace rescueteam.ui
{
	/// <summary>
	/// The game's options window.
	/// </summary>
	public class RescueTeamOptionsWindow : ni.ui.OptionsWindow
	{
	}
}
