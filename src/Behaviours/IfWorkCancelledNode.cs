/*
 * Behaviour-tree condition that succeeds while the entity's SpeedComponent reports its work as
 * cancelled, and fails otherwise.
 */
using ni.ai.b3;

namespace Behaviours
{
	public class IfWorkCancelledNode : Node
	{
		public IfWorkCancelledNode(): base("IfWorkCancelled")
		{
		}

		public override NodeResult doJob(GameEntity entity, Blackboard blackboard, NodeResult status = NodeResult.Running)
		{
			if (entity.getComponent<global::e.SpeedComponent>(global::e.SpeedComponent.TypeId).isWorkCancelled)
			{
				return NodeResult.Success;
			}
			return NodeResult.Failure;
		}
	}
}
