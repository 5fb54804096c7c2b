using System.Collections.Generic;
using Behaviours;
using ni.utils.str;

namespace ni.ai.b3
{
	/// <summary>
	/// The memory of an entity's behaviour tree: the tree it runs and its variables.
	/// </summary>
	public class Blackboard
	{
		public readonly GameEntity owner;
		private Node myRootTask;

		public Blackboard(GameEntity owner)
		{
			this.owner = owner;
		}
		private readonly Dictionary<Str, object> myVars = new Dictionary<Str, object>();

		public void setRootTask(Node rootTask)
		{
			myRootTask = rootTask;
		}

		public void setBoolVar(Str name, bool value)
		{
			myVars[name] = value;
		}
	}
}
