using System.Collections.Generic;
using UnityEngine;

namespace ni.game.based
{
	/// <summary>
	/// The colliders of the screen, listed by collision group.
	/// </summary>
	public class CollisionGroupManager
	{
		private readonly Dictionary<string, List<Collider>> myGroups = new Dictionary<string, List<Collider>>();

		public void clearLists()
		{
			myGroups.Clear();
		}
	}
}
