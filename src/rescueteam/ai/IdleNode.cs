using Behaviours;
using ni.ai.b3;

namespace rescueteam.ai
{
	/// <summary>
	/// Keeps the entity as it is: it never ends (the walker moves it when it has a way to go).
	/// </summary>
	public class IdleNode : Node
	{
		public IdleNode() : base("Idle")
		{
		}

		public override NodeResult doJob(GameEntity entity, Blackboard blackboard, NodeResult status = NodeResult.Running)
		{
			return NodeResult.Running;
		}
	}
}
