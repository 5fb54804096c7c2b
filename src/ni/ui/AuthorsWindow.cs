namespace ni.ui
{
	/// <summary>
	/// The window that names the game's makers.
	/// </summary>
	public class AuthorsWindow : UIWindowBaseObject
	{
	}
}
