using ni.utils.str;

namespace rescueteam.ui
{
	/// <summary>
	/// The level's own interface (Data/Windows/LevelMainUI, read once): shown over a level while
	/// it plays, with a border ("Border") that can be turned off.
	/// </summary>
	public class LevelMainUIWindow : ni.ui.UIWindowBaseObject
	{
		private static readonly Str str_DataWindows_LevelMainUI = Str.create("Data/Windows/LevelMainUI");
		private bool myIsLoaded;

		public override void initialize()
		{
			base.initialize();
			if (myIsLoaded)
				return;
			myIsLoaded = true;
			loadFromFile(str_DataWindows_LevelMainUI);
		}

		public void showUI(bool isShown)
		{
			setActive(isShown);
		}

		public void toggleShowUI()
		{
			showUI(!gameObject.activeSelf);
		}

		public void toggleShowBorder()
		{
			ni.game.based.BaseObject border = getChildByName<ni.game.based.BaseObject>("Border");
			if (border != null)
				border.setActive(!border.gameObject.activeSelf);
		}
	}
}
