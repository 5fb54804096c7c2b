using App.Settings;
using ni.core;
using ni.game.based.ui;
using UnityEngine;

namespace ni.ui
{
	/// <summary>
	/// The window that makes a new player: the name typed while it shows goes into "NameText"
	/// (Backspace takes the last letter back); "OkButton" or Return adds the player of that name,
	/// makes it the current player, saves the players and closes the window. An empty name makes
	/// no player.
	/// </summary>
	public class CreatePlayerWindow : UIWindowBaseObject
	{
		private string myName = "";

		protected override void onCreated()
		{
			base.onCreated();
			NIButton ok = getChildByName<NIButton>("OkButton");
			if (ok != null)
				ok.addListener(button => createPlayer());
			setTextAsIs("NameText", myName);
		}

		private void Update()
		{
			foreach (char typed in Input.inputString)
			{
				if (typed == '\b')
				{
					if (myName.Length > 0)
						myName = myName.Substring(0, myName.Length - 1);
				}
				else if (typed == '\n' || typed == '\r')
				{
					createPlayer();
					return;
				}
				else
					myName += typed;
			}
			setTextAsIs("NameText", myName);
		}

		private void createPlayer()
		{
			string name = myName.Trim();
			if (name.Length == 0)
				return;
			int index = GameContext.Preferences.addProfile(name);
			BaseBootManager.tryToChangePlayer(index);
			hideNow();
		}
	}
}
