using ni.game.based.ui;
using Synchronization;

namespace ni.ui
{
	/// <summary>
	/// A yes/no window: its question ("FirstText"), an action button ("ActionButton") that runs the
	/// action and closes it, and a cancel button ("CancelButton") that only closes it.
	/// </summary>
	public class ConfirmationWindowMesh : UIWindowBaseObject
	{
		private ActionCallback myAction;

		protected override void onCreated()
		{
			base.onCreated();
			NIButton action = getChildByName<NIButton>("ActionButton");
			if (action != null)
				action.addListener(button =>
				{
					hideNow();
					if (myAction != null)
						myAction();
				});
			NIButton cancel = getChildByName<NIButton>("CancelButton");
			if (cancel != null)
				cancel.addListener(button => hideNow());
		}

		public void setFirstText(string text)
		{
			setText("FirstText", text);
		}

		public void setActionButtonText(string text)
		{
			setText("ActionButtonText", text);
		}

		public void setCancelButtonText(string text)
		{
			setText("CancelButtonText", text);
		}

		public void setActionDelegate(ActionCallback action)
		{
			myAction = action;
		}
	}
}
