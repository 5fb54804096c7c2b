using App.Settings;
using Behaviours;
using e;
using LevelEditing;
using ni.game.based;
using ni.game.logic;
using ni.game.logic.actions;
using ni.game.logic.features;
using ni.game.spots;
using ni.game.units;
using ni.serialization;
using ni.utils.math;
using ni.utils.str;
using Synchronization;
using UnityEngine;

namespace rescueteam.logic.actions
{
	/// <summary>
	/// Has the entity run about: playing "sequence" (run0 by default) it runs along the spots to the
	/// spot nearest a place picked at random within "radius" (2 by default) of where it stands, then on
	/// to another, and so on until it is sent somewhere else (a new way resets its walker).
	/// </summary>
	public class RunAroundAction : ActionBase
	{
		private Str mySequence;
		private float myRadius;

		public override ActionBase createInstance()
		{
			return new RunAroundAction();
		}

		public override void loadFromJson(JsonSerializer actionJson)
		{
			base.loadFromJson(actionJson);
			mySequence = actionJson.getStr("sequence", SystemStrings.str_run0);
			myRadius = actionJson.getFloat("radius", 2f);
		}

		public override void process(FeatureBase feature, GameEntity entity, ActionCallback complete)
		{
			if (checkAllConditions(entity))
			{
				entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.TypeId).getMeshAnimator().setSequence(mySequence);
				runOn(entity);
			}
			complete();
		}

		private void runOn(GameEntity entity)
		{
			Vector2 place = entity.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId).getPosition();
			Vector2 aim = place + new Vector2(NIMathUtils.randomNormal(-myRadius, myRadius), NIMathUtils.randomNormal(-myRadius, myRadius));
			Spot spot = ((EELevelObject)LevelObject.getLevelObject()).findNearestSpot(aim);
			if (spot == null)
			{
				// The level is still loading (its spots are not gathered yet): it runs once the game goes on.
				GameContext.gameplayJobManager.schedule(0, () => { if (entity.isAlive()) runOn(entity); }, "runAround", false, 0);
				return;
			}
			UnitsManager.sendCharacterToFollowTarget(entity, spot.getEntity());
			entity.getComponent<PathFollowerComponent>(PathFollowerComponent.TypeId).onPathComplete = () => runOn(entity);
		}
	}
}
