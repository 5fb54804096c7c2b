using Behaviours;

namespace ni.ai.b3
{
	/// <summary>
	/// Tries its children in order each step: it gives the result of the first that does not fail,
	/// and fails when all fail.
	/// </summary>
	public class Selector : Node
	{
		private readonly Node[] myChildren;

		public Selector(params Node[] children) : base("Selector")
		{
			myChildren = children;
		}

		public override NodeResult doJob(GameEntity entity, Blackboard blackboard, NodeResult status = NodeResult.Running)
		{
			foreach (Node child in myChildren)
			{
				NodeResult result = blackboard.run(child, entity);
				if (result != NodeResult.Failure)
					return result;
			}
			return NodeResult.Failure;
		}
	}
}
