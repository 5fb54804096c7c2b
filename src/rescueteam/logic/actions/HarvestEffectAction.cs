using App.Settings;
using Behaviours;
using e;
using LevelEditing;
using ni.game.based;
using ni.game.logic;
using ni.game.logic.actions;
using ni.game.logic.features;
using ni.game.spots;
using ni.serialization;
using ni.utils.str;
using Synchronization;
using UnityEngine;

namespace rescueteam.logic.actions
{
	/// <summary>
	/// Shows a harvest: a spray of particles of the animator "meshName" (its sequence "sequence", idle0
	/// by default) going up from the entity's dot "dot" (from its place when it has no such dot); the
	/// spray goes after "time" milliseconds (1000 by default).
	/// </summary>
	public class HarvestEffectAction : ActionBase
	{
		private Str myMeshName;
		private Str mySequence;
		private Str myDot;
		private int myTime;

		public override ActionBase createInstance()
		{
			return new HarvestEffectAction();
		}

		public override void loadFromJson(JsonSerializer actionJson)
		{
			base.loadFromJson(actionJson);
			myMeshName = actionJson.getStr("meshName");
			mySequence = actionJson.getStr("sequence", SystemStrings.str_idle0);
			myDot = actionJson.getStr("dot");
			myTime = actionJson.getInt("time", 1000);
		}

		public override void process(FeatureBase feature, GameEntity entity, ActionCallback complete)
		{
			if (checkAllConditions(entity))
			{
				ParticlesObject spray = ParticlesEffects.upwardSpray(myMeshName, mySequence);
				Dot dot = BlockerComponent.findDotByIdAndData(entity, myDot);
				entity.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId).getBaseObject().addChild(spray, dot == null ? Vector3.zero : dot.myPosition);
				spray.play();
				GameContext.gameplayJobManager.schedule(myTime, () => spray.destroy(), "harvestEffect");
			}
			complete();
		}
	}
}
