using App.Settings;
using UnityEngine;

namespace ni.ui
{
	/// <summary>
	/// Switches the screen between window and full screen; a change (or a forced layout) sends
	/// ScreenSizeChangedEvent.
	/// </summary>
	public class ScreenManager
	{
		public void setFullscreen(bool isFullscreen, bool isForced)
		{
			bool changed = Screen.fullScreen != isFullscreen;
			Screen.fullScreen = isFullscreen;
			if (changed || isForced)
				GameContext.eventBus.fireEvent(new ScreenSizeChangedEvent());
		}
	}
}
