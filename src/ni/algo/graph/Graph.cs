using System.Collections.Generic;

namespace ni.algo.graph
{
	/// <summary>
	/// Nodes in the order they were added.
	/// </summary>
	public class Graph<T>
	{
		private readonly List<Node<T>> myNodes = new List<Node<T>>();

		public Node<T> addNode(T value)
		{
			Node<T> node = new Node<T>(value);
			myNodes.Add(node);
			return node;
		}

		public Node<T> getNode(int index)
		{
			return myNodes[index];
		}

		/// <summary>The node holding the value, or null.</summary>
		public Node<T> getNode(T value)
		{
			foreach (Node<T> node in myNodes)
				if (EqualityComparer<T>.Default.Equals(node.getValue(), value))
					return node;
			return null;
		}

		public int getNodesCount()
		{
			return myNodes.Count;
		}

		public void clear()
		{
			myNodes.Clear();
		}

		/// <summary>Forgets the marks of the last search.</summary>
		public void clearNodeStates()
		{
			foreach (Node<T> node in myNodes)
				node.clearState();
		}
	}
}
