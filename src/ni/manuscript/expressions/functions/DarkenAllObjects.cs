using ni.game.based;
using ni.game.tutorial;

namespace ni.manuscript.expressions.functions
{
	/// <summary>
	/// Darkens every object of the level (half their colour) for a tutorial.
	/// </summary>
	public class DarkenAllObjects
	{
		public void execute(Manuscript manuscript, float deltaTime)
		{
			TutorialManager.isDarkenMode = true;
			EELevelObject level = LevelObject.getLevelObject() as EELevelObject;
			if (level != null)
				level.setObjectsShade(0.5f);
		}
	}
}
