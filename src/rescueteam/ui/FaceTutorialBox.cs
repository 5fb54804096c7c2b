using ni.game.based.ui;
using ni.ui;
using ni.utils.str;

namespace rescueteam.ui
{
	/// <summary>
	/// The tutorial message box in its face variant (Data/Windows/FaceTutorialBox): a face, the
	/// script's text ("message") and an OK button ("OK_btn") that closes it.
	/// </summary>
	public class FaceTutorialBox : UIWindowBaseObject
	{
		private static readonly Str str_DataWindows_FaceTutorialBox = Str.create("Data/Windows/FaceTutorialBox");
		private bool myIsLoaded;

		/// <summary>Created with no layout, the box loads its own; loading it runs onCreated again, with the children in place.</summary>
		protected override void onCreated()
		{
			if (!myIsLoaded)
			{
				myIsLoaded = true;
				loadFromFile(str_DataWindows_FaceTutorialBox);
				return;
			}
			base.onCreated();
			getChildByName<NIButton>("OK_btn").addListener(button => destroy());
		}
	}
}
