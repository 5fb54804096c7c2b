using App.Settings;
using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using ni.ui;
using rescueteam.logic;

namespace rescueteam.ui
{
	/// <summary>
	/// The criminal tags the player has found: one row (Data/Windows/CriminalTagItem) for each of
	/// the CriminalTagsAmount tags in its slide area ("CriminalTagsSlideArea"), named when the
	/// current player has found it and unknown when not. A found tag not shown before carries the
	/// new mark ("NewText"); each found tag is then marked shown.
	/// </summary>
	public class CriminalTagsWindow : ni.ui.UIWindowBaseObject
	{
		protected override void onCreated()
		{
			base.onCreated();
			IGridLayout grid = getChildByName<NISlideArea>("CriminalTagsSlideArea").getContentContainer();
			grid.setGridItemTemplate("Data/Windows/CriminalTagItem");
			grid.setParameters(2, 0, 4f, 0.5f);
			grid.setup(GameConfig.CriminalTagsAmount(), (int id, IWindowControl control) =>
			{
				BaseObject item = (BaseObject)control;
				bool isFound = RescueTeamLogicHelper.isCriminalTagFound(id);
				if (isFound)
					item.getChildByName<TextObjectTMP>("NameText").setText("%criminal_tag_name%", id + 1);
				else
					item.setText("NameText", "%not_found%");
				item.getChildByName<TextObjectTMP>("NewText").setActive(isFound && !RescueTeamLogicHelper.isCriminalTagWasShown(id));
				if (isFound)
					RescueTeamLogicHelper.setCriminalTagShown(id);
			});
		}
	}
}
