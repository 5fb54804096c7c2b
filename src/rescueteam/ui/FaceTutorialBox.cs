using ni.ui;

namespace rescueteam.ui
{
	/// <summary>
	/// The tutorial message box in its face variant.
	/// </summary>
	public class FaceTutorialBox : UIWindowBaseObject
	{
	}
}
