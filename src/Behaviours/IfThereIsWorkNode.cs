/*
 * Behaviour-tree condition that succeeds when the work queue has pending work for the entity's
 * role, read from its ActionCleanupComponent descriptor. An entity without that component fails.
 */
using ni.ai.b3;
using ni.game.logic.workqueue;

namespace Behaviours
{
	public class IfThereIsWorkNode : Node
	{
		public IfThereIsWorkNode(): base("IfThereIsWork")
		{
		}

		public override NodeResult doJob(GameEntity entity, Blackboard blackboard, NodeResult status = NodeResult.Running)
		{
			LevelEditing.ActionCleanupComponent cleanup = entity.getComponent<LevelEditing.ActionCleanupComponent>(LevelEditing.ActionCleanupComponent.TypeId);
			if (cleanup != null && UnitWorkQueue.isThereWork(cleanup.myGameObjectDescriptor.getRole()))
			{
				return NodeResult.Success;
			}
			return NodeResult.Failure;
		}
	}
}
