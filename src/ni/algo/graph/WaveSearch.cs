using System;
using System.Collections.Generic;

namespace ni.algo.graph
{
	/// <summary>
	/// Finds the cheapest way between two nodes, where entering a node costs what the cost function
	/// says of its value: a wave spreads from the start, keeping the cheapest way into each node.
	/// </summary>
	public static class WaveSearch<T>
	{
		/// <summary>
		/// Fills result with the nodes from start to goal (both included) and returns it; null when
		/// the goal cannot be reached. The nodes' search marks must be cleared before.
		/// </summary>
		public static List<Node<T>> findPath(Node<T> start, Node<T> goal, Func<T, int> cost, List<Node<T>> result)
		{
			if (start == null || goal == null)
				return null;
			start.searchCost = 0;
			start.searchPrevious = null;
			List<Node<T>> wave = new List<Node<T>> { start };
			while (wave.Count > 0)
			{
				Node<T> cheapest = wave[0];
				foreach (Node<T> node in wave)
					if (node.searchCost < cheapest.searchCost)
						cheapest = node;
				wave.Remove(cheapest);
				if (cheapest == goal)
					break;
				foreach (Node<T> child in cheapest.getChildren())
				{
					int through = cheapest.searchCost + cost(child.getValue());
					if (through < child.searchCost)
					{
						child.searchCost = through;
						child.searchPrevious = cheapest;
						if (!wave.Contains(child))
							wave.Add(child);
					}
				}
			}
			if (goal != start && goal.searchPrevious == null)
				return null;
			result.Clear();
			for (Node<T> node = goal; node != null; node = node.searchPrevious)
				result.Insert(0, node);
			return result;
		}
	}
}
