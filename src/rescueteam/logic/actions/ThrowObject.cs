using App.Settings;
using Behaviours;
using c;
using e;
using LevelEditing;
using ni.game.logic.actions;
using ni.game.logic.features;
using ni.serialization;
using ni.utils.str;
using Synchronization;
using UnityEngine;

namespace rescueteam.logic.actions
{
	/// <summary>
	/// Throws an object along an arc: the first entity of the object "objName" (the entity itself when
	/// none is named) flies from where it is to the dot "dot" of the first entity of the object "target"
	/// (of the entity itself when none is named; to its place when it has no such dot), rising "height"
	/// units (1 by default) over the straight way, in "time" seconds (0.5 by default). The action
	/// completes as the object lands.
	/// </summary>
	public class ThrowObject : ActionBase
	{
		private Str myTarget;
		private Str myDot;
		private float myHeight;
		private float myTime;

		public override ActionBase createInstance()
		{
			return new ThrowObject();
		}

		public override void loadFromJson(JsonSerializer actionJson)
		{
			base.loadFromJson(actionJson);
			myTarget = actionJson.getStr("target");
			myDot = actionJson.getStr("dot");
			myHeight = actionJson.getFloat("height", 1f);
			myTime = actionJson.getFloat("time", 0.5f);
		}

		public override void process(FeatureBase feature, GameEntity entity, ActionCallback complete)
		{
			if (!checkAllConditions(entity))
			{
				complete();
				return;
			}
			GameEntity thrown = Str.isNullOrEmpty(myObjName) ? entity : EntityRegistry.getEntitiesWithName(myObjName)[0];
			GameEntity target = Str.isNullOrEmpty(myTarget) ? entity : EntityRegistry.getEntitiesWithName(myTarget)[0];
			TransformDataComponent2 transform = thrown.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId);
			Vector2 from = transform.getPosition();
			Vector2 to = BlockerComponent.getDot(target, myDot);
			Tween flight = new NumberTween(myTime, 0f, 1f, null, value =>
			{
				float t = (float)value;
				Vector2 place = Vector2.Lerp(from, to, t);
				// The arc: a parabola over the straight way, "height" above it halfway.
				transform.setPosition(place.x, place.y + 4f * myHeight * t * (1f - t));
			}, true);
			flight.addCompletedHandler(() => complete());
			flight.start();
		}
	}
}
