/*
 * Behaviour-tree action that hands the entity to the work queue to be parked at its base, then
 * reports Success in the same tick.
 */
using ni.ai.b3;
using ni.game.logic.workqueue;

namespace Behaviours
{
	public class ParkAtBaseNode : Node
	{
		public ParkAtBaseNode(): base("ParkAtBaseNode")
		{
		}

		public override NodeResult doJob(GameEntity entity, Blackboard blackboard, NodeResult status = NodeResult.Running)
		{
			UnitWorkQueue.parkWorkerAtBase(entity);
			return NodeResult.Success;
		}
	}
}
