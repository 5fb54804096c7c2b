using Behaviours;

namespace ni.ai.b3
{
	/// <summary>
	/// Runs its children one after another: it fails with the first that fails, runs on while one
	/// runs, and succeeds when all have; then it starts again from the first.
	/// </summary>
	public class Sequence : Node
	{
		private readonly Node[] myChildren;

		public Sequence(params Node[] children) : base("Sequence")
		{
			myChildren = children;
		}

		public override NodeResult doJob(GameEntity entity, Blackboard blackboard, NodeResult status = NodeResult.Running)
		{
			Blackboard.StackEntry entry = blackboard.getStackEntry(this);
			while (entry.myInt < myChildren.Length)
			{
				NodeResult result = blackboard.run(myChildren[entry.myInt], entity);
				if (result == NodeResult.Running)
					return NodeResult.Running;
				if (result == NodeResult.Failure)
				{
					entry.myInt = 0;
					return NodeResult.Failure;
				}
				entry.myInt++;
			}
			entry.myInt = 0;
			return NodeResult.Success;
		}
	}
}
