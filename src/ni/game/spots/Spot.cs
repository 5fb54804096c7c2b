using LevelEditing;
using ni.game.based;
using UnityEngine;

namespace ni.game.spots
{
	/// <summary>
	/// A place of the level's walkable network. Spots link to the spots within reach of their radii;
	/// spots of type 0 and type 1 never link to each other.
	/// </summary>
	public class Spot : BaseObject
	{
		public int myType;
		public float myRadius;
		public SpotNode mySpotData;
		private int myFrame;

		/// <summary>The spot's entity is a spot with a name and dots.</summary>
		protected override void onCreated()
		{
			base.onCreated();
			foreach (int typeId in new[] { SpotComponent.TypeId, InteractionComponent.TypeId, BlockerComponent.TypeId })
				getEntity().add(typeId);
		}

		/// <summary>Sets the reach; in the editor the spot can be picked with the mouse.</summary>
		public void setup(float radius, bool isEditorMode)
		{
			myRadius = radius;
			if (isEditorMode)
				addCollider();
		}

		public void setType(int type)
		{
			myType = type;
			setFrame(type);
		}

		public int getType()
		{
			return myType;
		}

		/// <summary>Shows the spot's picture for its type (blue, yellow, green).</summary>
		public void setFrame(int frame)
		{
			myFrame = frame;
		}

		public override Vector2 getBoundsSize()
		{
			return new Vector2(myRadius * 2, myRadius * 2);
		}
	}
}
