using App.Settings;
using Behaviours;
using e;
using ni.animation;
using ni.game.based;
using ni.game.logic.actions;
using ni.game.logic.features;
using ni.serialization;
using ni.utils.str;
using Synchronization;
using UnityEngine;

namespace rescueteam.logic.actions
{
	/// <summary>
	/// Sets a cloud drifting over the level: a picture of the animator "meshName" set off from the
	/// entity's place drifts "distance" units to the right (10 by default) in "time" seconds (20 by
	/// default), then sets off again, for as long as the level lasts.
	/// </summary>
	public class CreateMovingCloudAction : ActionBase
	{
		private Str myMeshName;
		private float myDistance;
		private float myTime;

		public override ActionBase createInstance()
		{
			return new CreateMovingCloudAction();
		}

		public override void loadFromJson(JsonSerializer actionJson)
		{
			base.loadFromJson(actionJson);
			myMeshName = actionJson.getStr("meshName");
			myDistance = actionJson.getFloat("distance", 10f);
			myTime = actionJson.getFloat("time", 20f);
		}

		public override void process(FeatureBase feature, GameEntity entity, ActionCallback complete)
		{
			if (checkAllConditions(entity))
			{
				BaseObject view = entity.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId).getBaseObject();
				BaseObject cloud = AnimatorRegistry.createFromResource(myMeshName, false);
				view.addChild(cloud, Vector3.zero);
				TweenManager.play(TweenFactory.createMoveTween(cloud.transform, view.transform, Vector2.zero, new Vector2(myDistance, 0f), true, myTime, null).onCompleted(true));
			}
			complete();
		}
	}
}
