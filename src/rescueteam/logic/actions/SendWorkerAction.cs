using System.Collections.Generic;
using App.Settings;
using Behaviours;
using C;
using LevelEditing;
using ni.ai.b3;
using ni.game.based;
using ni.game.logic;
using ni.game.logic.actions;
using ni.game.logic.features;
using ni.game.logic.workqueue;
using ni.game.units;
using ni.serialization;
using ni.utils.str;
using Synchronization;

namespace rescueteam.logic.actions
{
	/// <summary>
	/// Sends a worker of "role" (worker by default) from the role's first base to the entity's dot
	/// "dot" (to its place when it has no such dot): when one waits at the base, the role's fabric
	/// makes it, it comes out at the base's dot, runs along the spots and, once there, does its
	/// "actionsAtPlace" (on itself); then it stays. Nothing is sent when no worker waits at the base.
	/// </summary>
	public class SendWorkerAction : ActionBase
	{
		private readonly BoolFlagSet<ActionBase> myActions = new BoolFlagSet<ActionBase>(8);
		private Str myRole;
		private Str myDot;

		public override ActionBase createInstance()
		{
			return new SendWorkerAction();
		}

		public override void loadFromJson(JsonSerializer actionJson)
		{
			base.loadFromJson(actionJson);
			myRole = actionJson.getStr("role", SystemStrings.str_worker);
			myDot = actionJson.getStr("dot");
			ActionFabric.loadActions(actionJson.getArray(SystemStrings.str_actionsAtPlace.String), myActions);
		}

		public override void process(FeatureBase feature, GameEntity entity, ActionCallback complete)
		{
			List<WorkerBaseFeature> bases = UnitWorkQueue.getWorkerBases(myRole);
			GameEntity worker = checkAllConditions(entity) && bases != null && UnitWorkQueue.getWorkersAtBaseCount(myRole) > 0 ? UnitWorkQueue.createWorkerAtBase(myRole, bases[0]) : null;
			if (worker != null)
			{
				// It stays put but for its walk: the walker takes it to the entity.
				UnitsManager.insertBrain(worker, AIEngine.getBTree(SystemStrings.str_idle));
				UnitsManager.sendCharacterToFollowTarget(worker, entity, myDot);
				worker.getComponent<PathFollowerComponent>(PathFollowerComponent.TypeId).onPathComplete = () => processAllActions(feature, myActions, worker, () => { });
				GameContext.eventBus.fireEvent(new BoeingMedEvacRelocation(myRole));
				GameContext.eventBus.fireEvent(new WorkerRunningToEntity(worker, myRole, entity));
			}
			complete();
		}
	}
}
