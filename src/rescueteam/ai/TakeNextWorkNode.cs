using Behaviours;
using ni.ai.b3;
using ni.game.logic.workqueue;

namespace rescueteam.ai
{
	/// <summary>
	/// Sends the worker straight on to the next order that waits for its role; fails when none does.
	/// </summary>
	public class TakeNextWorkNode : Node
	{
		public TakeNextWorkNode() : base("TakeNextWork")
		{
		}

		public override NodeResult doJob(GameEntity entity, Blackboard blackboard, NodeResult status = NodeResult.Running)
		{
			return UnitWorkQueue.takeNextWork(entity) ? NodeResult.Success : NodeResult.Failure;
		}
	}
}
