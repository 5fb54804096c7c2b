namespace rescueteam.ui.extra
{
	/// <summary>
	/// The box of the extra content: the level guides and the biographies.
	/// </summary>
	public class ExtraBoxWindow : ni.ui.UIWindowBaseObject
	{
	}
}
