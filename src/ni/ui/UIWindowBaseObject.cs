using ni.game.based;

namespace ni.ui
{
	/// <summary>
	/// A window: an object built from a window layout file and shown by the window manager.
	/// </summary>
	public class UIWindowBaseObject : BaseObject
	{
		public WindowType windowType;
	}
}
