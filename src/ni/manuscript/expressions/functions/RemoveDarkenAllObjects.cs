using ni.game.based;
using ni.game.tutorial;

namespace ni.manuscript.expressions.functions
{
	/// <summary>
	/// Gives the level's objects back their colour after DarkenAllObjects.
	/// </summary>
	public class RemoveDarkenAllObjects
	{
		public void execute(Manuscript manuscript, float deltaTime)
		{
			TutorialManager.isDarkenMode = false;
			EELevelObject level = LevelObject.getLevelObject() as EELevelObject;
			if (level != null)
				level.setObjectsShade(1f);
		}
	}
}
