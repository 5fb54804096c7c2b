using Behaviours;
using LevelEditing;
using ni.game.logic.actions;
using ni.game.logic.features;
using ni.game.logic.workqueue;
using Synchronization;

namespace rescueteam.logic.actions
{
	/// <summary>
	/// Makes the entity a base of workers: a worker base feature read from the action's own data —
	/// "role" (the workers' role), "dot" (where they come out), "selfbased" (the entity is itself the
	/// worker and its base), "invisibleAtBase" — is bound to it, so the work queue has the role's
	/// workers set off from it. The base goes when the feature that made it is unbound.
	/// </summary>
	public class CreateBaseOfWorker : ActionBase
	{
		public override ActionBase createInstance()
		{
			return new CreateBaseOfWorker();
		}

		public override void process(FeatureBase feature, GameEntity entity, ActionCallback complete)
		{
			if (checkAllConditions(entity))
			{
				WorkerBaseFeature workerBase = new WorkerBaseFeature();
				workerBase.loadFromJson(myJson);
				workerBase.bind(entity);
				entity.getComponent<ActionCleanupComponent>(ActionCleanupComponent.TypeId).addForCleanup(feature, () => workerBase.unbind(entity));
			}
			complete();
		}
	}
}
