using App.Settings;
using Behaviours;
using ni.game.logic.features;
using ni.game.logic.workqueue;
using Synchronization;

namespace rescueteam.logic.actions
{
	/// <summary>
	/// What is done once the work on an object is over: the object's feature "workCompleted" (read as
	/// any feature: its "actions"...). It has no trigger of its own; the work, or the level gathering
	/// its items, runs it. Its actions run on the object, then UnitFinishWorkEvent tells that the work
	/// on the object is done, then the caller's completed callback runs.
	/// </summary>
	public class WorkCompletedFeature : FeatureBase
	{
		public override void doActions(GameEntity entity, ActionCallback completed = null)
		{
			base.doActions(entity, () =>
			{
				GameContext.eventBus.fireEvent(new UnitFinishWorkEvent(entity, null));
				if (completed != null)
					completed();
			});
		}
	}
}
