namespace rescueteam.ui
{
	/// <summary>
	/// The achievements window.
	/// </summary>
	public class AchievesWindow : ni.ui.UIWindowBaseObject
	{
	}
}
