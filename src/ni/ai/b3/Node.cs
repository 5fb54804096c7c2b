using Behaviours;

namespace ni.ai.b3
{
	/// <summary>
	/// A task of a behaviour tree: doJob works on the entity with its blackboard and says whether
	/// the task runs on, succeeded or failed.
	/// </summary>
	public abstract class Node
	{
		private readonly string myName;

		protected Node(string name)
		{
			myName = name;
		}

		public string getName()
		{
			return myName;
		}

		public abstract NodeResult doJob(GameEntity entity, Blackboard blackboard, NodeResult status = NodeResult.Running);
	}
}
