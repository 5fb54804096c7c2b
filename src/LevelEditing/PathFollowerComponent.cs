using System.Collections.Generic;
using a;
using Behaviours;
using ni.game.spots;
using Synchronization;
using UnityEngine;

namespace LevelEditing
{
	/// <summary>
	/// A route an entity walks, point by point, in the grid layer: paused entities stand still; the
	/// walk ends at the last point or as soon as the arrival condition holds.
	/// </summary>
	public class PathFollowerComponent : ComponentKey
	{
		public static readonly int TypeId = ComponentTypeKey.forType(typeof(PathFollowerComponent)).getId();
		public readonly List<Vector3> myPath = new List<Vector3>();
		public int currentPos;
		public bool myPaused;
		public bool hasDestination;
		/// <summary>The route goes straight to its points, over spots and blockers.</summary>
		public bool myIgnore;
		public ArrivalCondition myArrivalPredicate;
		/// <summary>The last spot of the route, the one the entity stands on at its end.</summary>
		public SpotNode myLastSpotNode;
		/// <summary>Called once when the walk along the path has ended.</summary>
		public ActionCallback onPathComplete;

		/// <summary>Whether the entity walks its path: the inverse of myPaused.</summary>
		public bool isWalking
		{
			get { return !myPaused; }
			set { myPaused = !value; }
		}

		public void reset()
		{
			myPath.Clear();
			currentPos = 0;
			myPaused = false;
			hasDestination = false;
			myIgnore = false;
			myArrivalPredicate = null;
			myLastSpotNode = null;
			onPathComplete = null;
		}

		public override void Reset()
		{
			reset();
		}
	}
}
