using App.Settings;
using ni.game.based;
using ni.manuscript;
using ni.manuscript.expressions;
using ni.serialization;
using ni.ui;
using ni.utils.str;

namespace ni.manuscript.expressions.functions
{
	/// <summary>
	/// A script command that opens a tutorial message box, with the text the script gives ("text")
	/// in its "message"; the script goes on once the box is closed.
	/// </summary>
	public abstract class OpenTutorialBox : IManuscriptExpression
	{
		private readonly Str myName;
		private string myText;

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

		public void loadFromJson(JsonSerializer json)
		{
			myText = json.getString("text", null);
		}

		public void execute(Manuscript manuscript)
		{
			createMessageBox();
			GameContext.windowManager.addWindow(myMessageBox, WindowType.Popup);
			if (myText != null)
				myMessageBox.setText("message", myText);
			// A box that goes with its level (the screen changes) does not take the script on.
			bool isLevelLeft = false;
			myMessageBox.listenEvents<LevelUnLoadedEvent>(evt => isLevelLeft = true);
			myMessageBox.addDestroyHandler(() =>
			{
				if (!isLevelLeft)
					manuscript.next();
			});
		}
	}
}
