using App.Settings;
using Behaviours;
using e;
using ni.animation.mesh;
using ni.game.based;
using ni.game.logic.actions;
using ni.game.logic.features;
using ni.serialization;
using ni.ui;
using ni.utils.math;
using ni.utils.str;
using Synchronization;
using UnityEngine;

namespace rescueteam.logic.actions
{
	/// <summary>
	/// Waits, and shows the wait: a bar over the entity (its part "delayProgressbar") fills up over
	/// "time" milliseconds (a number, or "$name" for the logic variable of the name; the delay it was
	/// registered with when absent), then goes; the action completes then, so the actions after it
	/// run once the bar is full.
	/// </summary>
	public class DelayProgressbarAction : ActionBase
	{
		private static readonly Str str_delayProgressbar = Str.create("delayProgressbar");

		private readonly int myDelay;
		private string myTime;

		public DelayProgressbarAction(int delay)
		{
			myDelay = delay;
		}

		public override ActionBase createInstance()
		{
			return new DelayProgressbarAction(myDelay);
		}

		public override void loadFromJson(JsonSerializer actionJson)
		{
			base.loadFromJson(actionJson);
			myTime = actionJson.getString("time", myDelay.ToString());
		}

		public override void process(FeatureBase feature, GameEntity entity, ActionCallback complete)
		{
			if (!checkAllConditions(entity))
			{
				complete();
				return;
			}
			ProgressBarControl bar = addBar(entity, str_delayProgressbar);
			new TimerTween(toMilliseconds(myTime) / 1000f, bar.setValue, () =>
			{
				removeBar(entity, bar);
				complete();
			}, false, null).start();
		}

		/// <summary>The time in milliseconds: a number, or "$name" for the value of the logic variable of the name.</summary>
		internal static int toMilliseconds(string time)
		{
			return time.StartsWith("$") ? GameContext.logicManager.getVariableValueAsInt(Str.create(time.Substring(1))) : NIMathUtils.ParseToInt(time);
		}

		/// <summary>An empty bar from the pool, shown over the entity as its part of the name.</summary>
		internal static ProgressBarControl addBar(GameEntity entity, Str partName)
		{
			ProgressBarControl bar = ProgressBarControl.getFromPool("UnitWorkProgressBarControl");
			view(entity).addPart(partName, bar, new Vector3(0f, 0.08f, 0f), PartTypeEnum.indicator);
			return bar;
		}

		/// <summary>Takes the bar off the entity and gives it back to the pool.</summary>
		internal static void removeBar(GameEntity entity, ProgressBarControl bar)
		{
			view(entity).removePart(bar);
			bar.setActive(false);
			ProgressBarControl.pushToPool(bar);
		}

		private static BaseObject view(GameEntity entity)
		{
			return entity.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId).getBaseObject();
		}
	}
}
