using System.Collections.Generic;
using ni.game.achievements;
using ni.game.based;
using ni.game.based.ui;
using ni.ui;

namespace rescueteam.ui
{
	/// <summary>
	/// The achievements window: one row (Data/Windows/AchieveItem) for each achievement in its
	/// slide area ("AchievesSlideArea"), its name ("%&lt;id&gt;%") and whether the current player
	/// has completed it.
	/// </summary>
	public class AchievesWindow : ni.ui.UIWindowBaseObject
	{
		protected override void onCreated()
		{
			base.onCreated();
			List<Achieve> achieves = AchieveManager.getAchieves();
			IGridLayout grid = getChildByName<NISlideArea>("AchievesSlideArea").getContentContainer();
			grid.setGridItemTemplate("Data/Windows/AchieveItem");
			grid.setParameters(1, 0, 0f, 0.5f);
			grid.setup(achieves.Count, (int id, IWindowControl control) =>
			{
				BaseObject item = (BaseObject)control;
				item.setText("NameText", "%" + achieves[id].getId() + "%");
				item.setText("StateText", achieves[id].getCompleted() ? "%achieve_completed%" : "%achieve_not_completed%");
			});
		}
	}
}
