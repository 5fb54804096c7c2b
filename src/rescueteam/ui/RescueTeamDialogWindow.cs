namespace rescueteam.ui
{
	/// <summary>
	/// The game's dialog window.
	/// </summary>
	public class RescueTeamDialogWindow : ni.ui.BaseDialogWindow
	{
	}
}
