using System.Collections.Generic;
using ni.utils.str;

namespace ni.ai.b3
{
	/// <summary>
	/// The behaviour trees of the game, by name.
	/// </summary>
	public static class AIEngine
	{
		private static readonly Dictionary<Str, Node> myTrees = new Dictionary<Str, Node>();

		public static void registerBTree(Str treeName, Node tree)
		{
			myTrees[treeName] = tree;
		}

		/// <summary>The tree with the name, or null.</summary>
		public static Node getBTree(Str treeName)
		{
			Node tree;
			myTrees.TryGetValue(treeName, out tree);
			return tree;
		}
	}
}
