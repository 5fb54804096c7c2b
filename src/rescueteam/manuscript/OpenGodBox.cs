using App.Settings;
using ni.manuscript.expressions;
using ni.manuscript.expressions.functions;
using ni.ui;
using ni.utils.str;

namespace rescueteam.manuscript
{
	/// <summary>
	/// Script expression that opens the god box (Data/Windows/MessageGodBox, made by its registered
	/// fabric) in front of the windows showing, over a fog, using the "godBox" name.
	/// </summary>
	public class OpenGodBox : OpenTutorialBox
	{
		private static readonly Str str_DataWindows_MessageGodBox = Str.create("Data/Windows/MessageGodBox");

		public OpenGodBox() : base("godBox")
		{
		}

		public override IManuscriptExpression create()
		{
			return new OpenGodBox();
		}

		protected override void createMessageBox()
		{
			myMessageBox = GameContext.windowManager.openWindowWithFog<Popups.GodBoxWindow>(str_DataWindows_MessageGodBox, WindowType.Popup);
		}
	}
}
