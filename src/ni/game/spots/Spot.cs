using App.Settings;
using LevelEditing;
using ni.game.based;
using ni.ui.dragdrop;
using Synchronization;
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

		/// <summary>What a click on the spot does (when it can be dragged).</summary>
		public ActionCallback myClickDelegate;
		/// <summary>The colour the spot is drawn in instead of its frame's (empty for none).</summary>
		private string myCustomColor = "";

		public void setCustomColor(string color)
		{
			myCustomColor = color;
		}

		/// <summary>Lets the spot be dragged with the mouse (and clicked: myClickDelegate), or not.</summary>
		public void enableDD(bool isEnabled)
		{
			DragDropHelper helper = TransformUtils.getOrAddComponent<DragDropHelper>(gameObject);
			helper.isDragEnabled = isEnabled;
			helper.onClick = delegate
			{
				if (myClickDelegate != null)
					myClickDelegate();
			};
		}

		/// <summary>The handlers of a drag of the spot: its start, each step (in the world) and its end.</summary>
		public void setDDListeners(ActionCallback dragStart, DragDropHelper.DragDelegate dragMove, ActionCallback dragEnd)
		{
			DragDropHelper helper = TransformUtils.getOrAddComponent<DragDropHelper>(gameObject);
			helper.onDragStart = dragStart;
			helper.onDragMove = dragMove;
			helper.onDragEnd = dragEnd;
		}

		/// <summary>The spot is picked as a ball of its radius: its collider reaches the radius towards the camera, in front of the object it lies on.</summary>
		public override void addCollider()
		{
			base.addCollider();
			BoxCollider collider = GetComponent<BoxCollider>();
			collider.size = new Vector3(collider.size.x, collider.size.y, 2f * myRadius);
		}

		public override Vector2 getBoundsSize()
		{
			return new Vector2(myRadius * 2, myRadius * 2);
		}
	}
}
