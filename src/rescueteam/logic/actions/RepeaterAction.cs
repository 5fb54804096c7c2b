using App.Settings;
using Behaviours;
using C;
using ni.game.logic.actions;
using ni.game.logic.features;
using ni.serialization;
using Synchronization;

namespace rescueteam.logic.actions
{
	/// <summary>
	/// Runs its "actions" (one after another) "count" times (1 by default), waiting "delay"
	/// milliseconds between the rounds (none by default, the next round then comes on the next
	/// frame); it completes after the last round.
	/// </summary>
	public class RepeaterAction : ActionBase
	{
		private readonly BoolFlagSet<ActionBase> myActions = new BoolFlagSet<ActionBase>(8);
		private int myCount;
		private int myDelay;

		public override ActionBase createInstance()
		{
			return new RepeaterAction();
		}

		public override void loadFromJson(JsonSerializer actionJson)
		{
			base.loadFromJson(actionJson);
			myCount = actionJson.getInt("count", 1);
			myDelay = actionJson.getInt("delay", 0);
			ActionFabric.loadActions(actionJson.getArray("actions"), myActions);
		}

		public override void process(FeatureBase feature, GameEntity entity, ActionCallback complete)
		{
			if (checkAllConditions(entity))
				runRound(1, feature, entity, complete);
			else
				complete();
		}

		private void runRound(int round, FeatureBase feature, GameEntity entity, ActionCallback complete)
		{
			processAllActions(feature, myActions, entity, () =>
			{
				if (round >= myCount)
					complete();
				else
					GameContext.gameplayJobManager.schedule(myDelay, () => runRound(round + 1, feature, entity, complete), "repeater");
			});
		}
	}
}
