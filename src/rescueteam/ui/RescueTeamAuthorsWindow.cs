namespace rescueteam.ui
{
	/// <summary>
	/// The game's authors window.
	/// </summary>
	public class RescueTeamAuthorsWindow : ni.ui.AuthorsWindow
	{
	}
}
