using App.Settings;
using Behaviours;
using C;
using LevelEditing;
using ni.game.logic.actions;
using ni.game.logic.features;
using ni.serialization;
using ni.ui;
using ni.utils.str;
using Synchronization;

namespace rescueteam.logic.actions
{
	/// <summary>
	/// Puts a thermometer on the entity: a bar over it (its part "thermometer") that fills up over
	/// "time" milliseconds (a number, or "$name" for the logic variable of the name, such as a level's
	/// thermometer time); once it is full the bar goes and its "actions" run on the entity (a failure,
	/// as a rule). When the feature is unbound before (the entity is seen to in time), the thermometer
	/// goes and the actions never run. The action itself completes at once.
	/// </summary>
	public class AddThermometerAction : ActionBase
	{
		private static readonly Str str_thermometer = Str.create("thermometer");

		private readonly BoolFlagSet<ActionBase> myActions = new BoolFlagSet<ActionBase>(8);
		private string myTime;

		public override ActionBase createInstance()
		{
			return new AddThermometerAction();
		}

		public override void loadFromJson(JsonSerializer actionJson)
		{
			base.loadFromJson(actionJson);
			myTime = actionJson.getString("time", "0");
			ActionFabric.loadActions(actionJson.getArray("actions"), myActions);
		}

		public override void process(FeatureBase feature, GameEntity entity, ActionCallback complete)
		{
			if (checkAllConditions(entity))
			{
				ProgressBarControl bar = DelayProgressbarAction.addBar(entity, str_thermometer);
				bool isOn = true;
				TimerTween timer = new TimerTween(DelayProgressbarAction.toMilliseconds(myTime) / 1000f, bar.setValue, () =>
				{
					isOn = false;
					DelayProgressbarAction.removeBar(entity, bar);
					processAllActions(feature, myActions, entity, () => { });
				}, false, null);
				timer.start();
				entity.getComponent<ActionCleanupComponent>(ActionCleanupComponent.TypeId).addForCleanup(feature, () =>
				{
					if (isOn)
					{
						timer.stop();
						DelayProgressbarAction.removeBar(entity, bar);
					}
				});
			}
			complete();
		}
	}
}
