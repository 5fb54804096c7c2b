namespace rescueteam.ui
{
	/// <summary>
	/// The criminal tags the player has found.
	/// </summary>
	public class CriminalTagsWindow : ni.ui.UIWindowBaseObject
	{
	}
}
