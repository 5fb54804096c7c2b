using a;
using App.Settings;
using e;
using ni.game.based;
using ni.game.spots;
using Synchronization;

namespace ni.ui.dragdrop
{
	/// <summary>
	/// Clicks, drags and hovers of entities in the level editor: each entity's shown object gets a
	/// DragDropHelper with the entity's handlers.
	/// </summary>
	public static class EntityDragService
	{
		private static DragDropHelper helperOf(Entity entity)
		{
			BaseObject view = entity.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId).getBaseObject();
			return TransformUtils.getOrAddComponent<DragDropHelper>(view.gameObject);
		}

		/// <summary>Gives the entity its handlers: click, drag start, drag step, drag end, mouse over it and mouse gone.</summary>
		public static void setDragHandlers(Entity entity, ActionCallback click, ActionCallback dragStart, DragDropHelper.DragDelegate dragMove, ActionCallback dragEnd, ActionCallback hoverEnter, ActionCallback hoverLeave)
		{
			DragDropHelper helper = helperOf(entity);
			helper.onClick = click;
			helper.onDragStart = dragStart;
			helper.onDragMove = dragMove;
			helper.onDragEnd = dragEnd;
			helper.onHoverEnter = hoverEnter;
			helper.onHoverLeave = hoverLeave;
		}

		/// <summary>Lets the entity be dragged, or not.</summary>
		public static void setDragEnabled(Entity entity, bool isDragEnabled)
		{
			helperOf(entity).isDragEnabled = isDragEnabled;
		}

		/// <summary>Marks the entity as selected, or not (the owner is who selects).</summary>
		public static void setSelected(Entity entity, bool isSelected, object owner)
		{
			helperOf(entity).isSelected = isSelected;
		}

		/// <summary>Puts the spot into the entity's shown object, so that the spot's local position is the dot's.</summary>
		public static void addSpot(Entity entity, Spot spot)
		{
			entity.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId).getBaseObject().addChild(spot);
		}
	}
}
