using System.Collections.Generic;
using a;
using Behaviours;
using LevelEditing;
using UnityEngine;
using e;

namespace ni.game.spots
{
	/// <summary>
	/// A spot as a node of the level's spot graph: where it is, how far it reaches, and the objects
	/// that block it. A terminator is the extra end node a found path gets at its target.
	/// </summary>
	public class SpotNode
	{
		private static readonly List<SpotNode> myNodes = new List<SpotNode>();

		/// <summary>Sent when a spot is no longer blocked, so that what waited for a way can go on.</summary>
		public static readonly ni.game.gameresources.events.ActionEvent mySpotUnblocked = new ni.game.gameresources.events.ActionEvent("SpotUnblocked");

		public readonly Entity myEntity;
		public Vector3 myPosition;
		public readonly float myRadius;
		private readonly bool myIsTerminator;
		private readonly List<GameEntity> myBlockers = new List<GameEntity>();

		public SpotNode(Entity spotEntity, bool isTerminator)
		{
			myEntity = spotEntity;
			myIsTerminator = isTerminator;
			if (spotEntity != null)
			{
				TransformDataComponent2 transform = spotEntity.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId);
				myPosition = new Vector3(transform.x, transform.y, transform.z);
				myRadius = Spot.myRadius;
				myNodes.Add(this);
			}
		}

		public Spot Spot
		{
			get { return myEntity.getComponent<SpotComponent>(SpotComponent.TypeId).Spot; }
		}

		/// <summary>Forgets the blockers of every spot, when the graph is built anew.</summary>
		public static void clearBlockers()
		{
			foreach (SpotNode node in myNodes)
				node.myBlockers.Clear();
			myNodes.Clear();
		}

		public void addBlocker(GameEntity blocker)
		{
			if (!myBlockers.Contains(blocker))
				myBlockers.Add(blocker);
		}

		public void removeBlocker(GameEntity blocker)
		{
			myBlockers.Remove(blocker);
		}

		/// <summary>The living objects that block the spot.</summary>
		public List<GameEntity> getBlockers()
		{
			return myBlockers.FindAll(blocker => blocker.isAlive());
		}

		public bool isBlocked()
		{
			return myBlockers.Exists(blocker => blocker.isAlive());
		}

		public bool isTerminator()
		{
			return myIsTerminator;
		}
	}
}
