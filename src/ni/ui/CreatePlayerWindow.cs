namespace ni.ui
{
	/// <summary>
	/// The window that makes a new player.
	/// </summary>
	public class CreatePlayerWindow : UIWindowBaseObject
	{
	}
}
