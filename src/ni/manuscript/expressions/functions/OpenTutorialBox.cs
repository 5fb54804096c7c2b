using App.Settings;
using ni.manuscript;
using ni.manuscript.expressions;
using ni.ui;
using ni.utils.str;

namespace ni.manuscript.expressions.functions
{
	/// <summary>
	/// A script command that opens a tutorial message box; the script goes on once the box is closed.
	/// </summary>
	public abstract class OpenTutorialBox : IManuscriptExpression
	{
		private readonly Str myName;

		protected UIWindowBaseObject myMessageBox;

		protected OpenTutorialBox(string name)
		{
			myName = Str.create(name);
		}

		public Str getName()
		{
			return myName;
		}

		public abstract IManuscriptExpression create();

		protected abstract void createMessageBox();

		public void execute(Manuscript manuscript)
		{
			createMessageBox();
			GameContext.windowManager.addWindow(myMessageBox, WindowType.Popup);
			myMessageBox.addDestroyHandler(manuscript.next);
		}
	}
}
