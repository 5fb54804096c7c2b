using Synchronization;

namespace ni.ui
{
	/// <summary>
	/// A window that tells something ("HeadText" over "InfoText") and is closed by its "OK_btn"; closing it calls
	/// the closed delegate.
	/// </summary>
	public class InfoWindow : UIWindowBaseObject
	{
		private ActionCallback myClosedDelegate;

		protected override void onCreated()
		{
			base.onCreated();
			ni.game.based.ui.NIButton ok = getChildByName<ni.game.based.ui.NIButton>("OK_btn");
			if (ok != null)
				ok.addListener(button => hideNow());
		}

		public void setHeadText(string text)
		{
			setText("HeadText", text);
		}

		public void setInfoText(string text)
		{
			setText("InfoText", text);
		}

		public void setClosedDelegate(ActionCallback closed)
		{
			myClosedDelegate = closed;
		}

		protected override void onHide()
		{
			base.onHide();
			if (myClosedDelegate != null)
				myClosedDelegate();
		}
	}
}
