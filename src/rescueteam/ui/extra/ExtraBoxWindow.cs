using App.Settings;
using ni.game.based.ui;
using ni.ui;
using ni.utils.str;

namespace rescueteam.ui.extra
{
	/// <summary>
	/// The box of the extra content: "LevelGuideButton" opens the level guides at level 1 (the
	/// box without guides has no such button), "BiographyButton" the biographies at the first person.
	/// </summary>
	public class ExtraBoxWindow : ni.ui.UIWindowBaseObject
	{
		private static readonly Str str_DataWindows_ExtraBoxPersonBiography = Str.create("Data/Windows/ExtraBoxPersonBiography");

		protected override void onCreated()
		{
			base.onCreated();
			NIButton guide = getChildByName<NIButton>("LevelGuideButton");
			if (guide != null)
				guide.addListener(button => LevelGuideWindow.openWindow(false).setup(1));
			NIButton biography = getChildByName<NIButton>("BiographyButton");
			if (biography != null)
				biography.addListener(button => GameContext.windowManager.openWindowWithFog<PersonBiographyWindow>(str_DataWindows_ExtraBoxPersonBiography, WindowType.System, TweenFactory.aniShow).setup(GameConfig.PersonBiographyMinIndex()));
		}
	}
}
