using Behaviours;
using LevelEditing;
using ni.game.logic.features;
using ni.serialization;
using ni.utils.str;
using Synchronization;

namespace ni.game.logic.actions
{
	/// <summary>
	/// Changes what the entity shows: its animator plays the "sequence" (the object then counts as
	/// its variant for that sequence, "name#sequence").
	/// </summary>
	public class ChangeMeshAnimator : ActionBase
	{
		private Str mySequence;

		public override ActionBase createInstance()
		{
			return new ChangeMeshAnimator();
		}

		public override void loadFromJson(JsonSerializer actionJson)
		{
			base.loadFromJson(actionJson);
			mySequence = actionJson.getStr("sequence", null);
		}

		public Str getSequence()
		{
			return mySequence;
		}

		public override void process(FeatureBase feature, GameEntity entity, ActionCallback complete)
		{
			MeshAnimatorComponent animator = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.TypeId);
			if (animator != null && checkAllConditions(entity))
				animator.getMeshAnimator().setSequence(mySequence);
			complete();
		}
	}
}
