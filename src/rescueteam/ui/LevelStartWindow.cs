using ni.animation.mesh;
using ni.game.based;
using ni.game.based.ui;
using ni.utils.str;

namespace rescueteam.ui
{
	/// <summary>
	/// The window that starts a level: the level's window title ("TitleText"), description
	/// ("DescriptionText") and icon ("Icon"); its "StartButton" closes it.
	/// </summary>
	public class LevelStartWindow : ni.ui.UIWindowBaseObject
	{
		protected override void onCreated()
		{
			base.onCreated();
			NIButton start = getChildByName<NIButton>("StartButton");
			if (start != null)
				start.addListener(button => hideNow());
		}

		/// <summary>Takes the title, description and icon of the level being played.</summary>
		public override void initialize()
		{
			base.initialize();
			RescueTeamLevel level = LevelObject.getLevelObject() as RescueTeamLevel;
			if (level == null)
				return;
			setText("TitleText", level.getLevelWindowTitle());
			setText("DescriptionText", level.getLevelWindowDescription());
			MeshAnimatorObject icon = getChildByName<MeshAnimatorObject>("Icon");
			if (icon != null && !string.IsNullOrEmpty(level.getLevelWindowIcon()))
				icon.setMesh(Str.create(level.getLevelWindowIcon()));
		}
	}
}
