using ni.events;
using ni.utils.str;

namespace ni.ui
{
	/// <summary>
	/// Sent when a window has been loaded as the screen.
	/// </summary>
	public class UIWindowLoadedEvent : AbstractEvent
	{
		public readonly Str windowPath;
		public readonly UIWindowBaseObject windowObject;

		public UIWindowLoadedEvent(Str windowPath, UIWindowBaseObject windowObject)
		{
			this.windowPath = windowPath;
			this.windowObject = windowObject;
		}
	}
}
