using System.Collections.Generic;

namespace ni.algo.graph
{
	/// <summary>
	/// A node of a graph: its value, the nodes it links to, and the marks of the last search.
	/// </summary>
	public class Node<T>
	{
		private readonly T myValue;
		private readonly List<Node<T>> myChildren = new List<Node<T>>();

		internal int searchCost = int.MaxValue;
		internal Node<T> searchPrevious;

		public Node(T value)
		{
			myValue = value;
		}

		public T getValue()
		{
			return myValue;
		}

		public List<Node<T>> getChildren()
		{
			return myChildren;
		}

		/// <summary>Links the two nodes both ways.</summary>
		public void linkBiDirection(Node<T> other)
		{
			if (!myChildren.Contains(other))
				myChildren.Add(other);
			if (!other.myChildren.Contains(this))
				other.myChildren.Add(this);
		}

		internal void clearState()
		{
			searchCost = int.MaxValue;
			searchPrevious = null;
		}
	}
}
