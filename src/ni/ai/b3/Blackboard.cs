using System.Collections.Generic;
using Behaviours;
using ni.utils.str;

namespace ni.ai.b3
{
	/// <summary>
	/// The memory of an entity's behaviour tree: the tree it runs, each node's place in its work and
	/// the variables the nodes share.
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

		public void setStringVar(Str name, string value)
		{
			myVars[name] = value;
		}

		/// <summary>The flag of the name; false when it was never set.</summary>
		public bool getBoolVar(Str name)
		{
			object value;
			return myVars.TryGetValue(name, out value) && (bool)value;
		}

		/// <summary>The text of the name, or null.</summary>
		public string getStringVar(Str name)
		{
			object value;
			return myVars.TryGetValue(name, out value) ? (string)value : null;
		}

		/// <summary>Where a node of the tree is in its work, for this entity.</summary>
		public class StackEntry
		{
			public int myInt;
		}

		private readonly Dictionary<Node, StackEntry> myEntries = new Dictionary<Node, StackEntry>();
		private HashSet<Node> myRunning = new HashSet<Node>();
		private HashSet<Node> myRunningNow = new HashSet<Node>();
		private Node myCurrentNode;

		/// <summary>The node's place in its work for this entity.</summary>
		public StackEntry getStackEntry(Node node)
		{
			StackEntry entry;
			if (!myEntries.TryGetValue(node, out entry))
				myEntries.Add(node, entry = new StackEntry());
			return entry;
		}

		/// <summary>The place of the node that is running now.</summary>
		public StackEntry getCurrentNode()
		{
			return getStackEntry(myCurrentNode);
		}

		/// <summary>
		/// Runs the node one step for the entity; a node entered afresh (it did not run on in the
		/// last step) starts from 0.
		/// </summary>
		public NodeResult run(Node node, GameEntity entity)
		{
			if (!myRunning.Contains(node))
				getStackEntry(node).myInt = 0;
			Node parent = myCurrentNode;
			myCurrentNode = node;
			NodeResult result = node.doJob(entity, this);
			myCurrentNode = parent;
			if (result == NodeResult.Running)
				myRunningNow.Add(node);
			return result;
		}

		/// <summary>Runs the tree one step for the entity.</summary>
		public NodeResult tick()
		{
			if (myRootTask == null)
				return NodeResult.Failure;
			NodeResult result = run(myRootTask, owner);
			HashSet<Node> ran = myRunning;
			myRunning = myRunningNow;
			myRunningNow = ran;
			myRunningNow.Clear();
			return result;
		}
	}
}
