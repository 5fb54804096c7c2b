/*
 * Popup window that plays a sound on creation, wires its OK button, then announces itself on the
 * event bus; pressing OK plays another sound and destroys it.
 */
using App.Settings;
using ni.game.based.ui;
using ni.game.gameresources.events;
using ni.ui;

namespace Popups
{
	public class GodBoxWindow : UIWindowBaseObject
	{
		protected override void onCreated()
		{
			base.onCreated();
			GameContext.soundManager.playSound("flying scrolls", false, 8, false);
			NIButton nibutton = base.getChildByName<NIButton>("OK_btn");
			// A missing OK_btn child is tolerated; the window then gets no OK listener.
			if (nibutton != null)
			{
				nibutton.addListener(new NIButtonBase.onButtonPressed(this.OnOkPressed));
			}
			GameContext.eventBus.fireEvent<ActionEvent>(new ActionEvent("messageGodBoxCreated"));
		}

		private void OnOkPressed(NIButtonBase button)
		{
			GameContext.soundManager.playSound("flying scrolls_1", false, 8, false);
			this.destroy();
		}
	}
}
