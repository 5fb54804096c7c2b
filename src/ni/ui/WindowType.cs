namespace ni.ui
{
	/// <summary>
	/// The kind of a window, which decides how the window manager treats it.
	/// </summary>
	public enum WindowType
	{
		Main,
		HUD,
		Form,
		Popup,
		System,
		SystemTop,
		SystemTopNoModal
	}
}
