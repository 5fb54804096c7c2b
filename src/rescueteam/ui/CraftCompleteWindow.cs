namespace rescueteam.ui
{
	/// <summary>
	/// The window that tells of a craft just made.
	/// </summary>
	public class CraftCompleteWindow : ni.ui.UIWindowBaseObject
	{
	}
}
