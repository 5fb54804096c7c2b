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

		/// <summary>Where a node of the tree is in its work, for this entity.</summary>
		public class StackEntry
		{
			public int myInt;
		}

		private readonly Dictionary<Node, StackEntry> myEntries = new Dictionary<Node, StackEntry>();

		/// <summary>The node's place in its work for this entity; a node entered afresh starts at 0.</summary>
		public StackEntry getStackEntry(Node node)
		{
			StackEntry entry;
			if (!myEntries.TryGetValue(node, out entry))
				myEntries.Add(node, entry = new StackEntry());
			return entry;
		}

		/// <summary>Runs the tree one step for the entity.</summary>
		public NodeResult tick()
		{
			return myRootTask == null ? NodeResult.Failure : myRootTask.doJob(owner, this);
		}
	}
}
