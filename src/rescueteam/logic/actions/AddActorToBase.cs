using App.Settings;
using Behaviours;
using ni.game.based;
using ni.game.logic;
using ni.game.logic.actions;
using ni.game.logic.features;
using ni.game.logic.workqueue;
using ni.serialization;
using ni.utils.str;
using Synchronization;

namespace rescueteam.logic.actions
{
	/// <summary>
	/// Takes the entity into its base as a worker: it goes from sight and counts as one more worker
	/// of "role" (worker by default) waiting at the role's base, as WorkersAmountAtBaseChangedEvent
	/// then tells.
	/// </summary>
	public class AddActorToBase : ActionBase
	{
		private Str myRole;

		public override ActionBase createInstance()
		{
			return new AddActorToBase();
		}

		public override void loadFromJson(JsonSerializer actionJson)
		{
			base.loadFromJson(actionJson);
			myRole = actionJson.getStr("role", SystemStrings.str_worker);
		}

		public override void process(FeatureBase feature, GameEntity entity, ActionCallback complete)
		{
			if (checkAllConditions(entity))
			{
				EntityUtils.showEntity(false, entity);
				UnitWorkQueue.registerWorkersAmount(myRole, 1);
				GameContext.eventBus.fireEvent(new WorkersAmountAtBaseChangedEvent(myRole, UnitWorkQueue.getWorkersAtBaseCount(myRole)));
			}
			complete();
		}
	}
}
