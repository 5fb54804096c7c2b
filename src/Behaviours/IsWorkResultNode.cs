/*
 * Behaviour-tree condition that compares the result of the job the worker is queued for with a
 * fixed result name. It looks up the worker's role and succeeds when the first ActorData entry for
 * that role carries that result. With no queued job it fails.
 */
using ni.ai.b3;
using ni.game.logic.workqueue;
using ni.utils.str;

namespace Behaviours
{
	public class IsWorkResultNode : Node
	{
		private Str workResultToCheck;

		public IsWorkResultNode(Str workResult): base("IsWorkResult")
		{
			this.workResultToCheck = workResult;
		}

		public override NodeResult doJob(GameEntity entity, Blackboard blackboard, NodeResult status = NodeResult.Running)
		{
			global::e.SpeedComponent speed = entity.getComponent<global::e.SpeedComponent>(global::e.SpeedComponent.TypeId);
			Str role = entity.getComponent<LevelEditing.ActionCleanupComponent>(LevelEditing.ActionCleanupComponent.TypeId).myGameObjectDescriptor.getRole();
			if (speed.myAddEntityToQueueEvent != null && speed.myAddEntityToQueueEvent.getActorData(role, 0).myResult == this.workResultToCheck)
			{
				return NodeResult.Success;
			}
			return NodeResult.Failure;
		}
	}
}
