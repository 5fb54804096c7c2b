namespace ni.ui
{
	/// <summary>
	/// A part of a window that a layout builds, such as an item of a grid.
	/// </summary>
	public interface IWindowControl
	{
	}
}
