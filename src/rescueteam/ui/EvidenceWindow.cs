using App.Settings;
using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using ni.ui;
using rescueteam.logic;

namespace rescueteam.ui
{
	/// <summary>
	/// The evidence the player has found: one row (Data/Windows/EvidenceItem) for each of the
	/// EvidencesAmount pieces in its slide area ("EvidenceSlideArea"), named when the current
	/// player has found it and unknown when not.
	/// </summary>
	public class EvidenceWindow : ni.ui.UIWindowBaseObject
	{
		protected override void onCreated()
		{
			base.onCreated();
			IGridLayout grid = getChildByName<NISlideArea>("EvidenceSlideArea").getContentContainer();
			grid.setGridItemTemplate("Data/Windows/EvidenceItem");
			grid.setParameters(2, 0, 4f, 0.5f);
			grid.setup(GameConfig.EvidencesAmount(), (int id, IWindowControl control) =>
			{
				TextObjectTMP name = ((BaseObject)control).getChildByName<TextObjectTMP>("NameText");
				if (RescueTeamLogicHelper.isEvidenceFound(id.ToString()))
					name.setText("%evidence_name%", id + 1);
				else
					name.setText("%not_found%");
			});
		}
	}
}
