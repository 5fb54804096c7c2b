using Synchronization;
using UnityEngine;

namespace ni.ui.dragdrop
{
	/// <summary>
	/// Drags the object it is on with the left mouse button: pressed on the object and moved, the
	/// drag starts, each frame's move is told as the step the mouse made in the world, and letting go
	/// ends it; pressed and let go without a move is a click. It tells the mouse coming over the
	/// object and leaving it as well.
	/// </summary>
	public class DragDropHelper : MonoBehaviour
	{
		/// <summary>Hears a drag's step: how far the mouse moved in the world since the last one.</summary>
		public delegate void DragDelegate(Vector3 point);

		public ActionCallback onClick;
		public ActionCallback onDragStart;
		public DragDelegate onDragMove;
		public ActionCallback onDragEnd;
		public ActionCallback onHoverEnter;
		public ActionCallback onHoverLeave;
		/// <summary>Whether a press may start a drag; a click is told either way.</summary>
		public bool isDragEnabled = true;
		/// <summary>Whether the object is marked as selected.</summary>
		public bool isSelected;

		private bool myIsPressed;
		private bool myIsDragging;
		private Vector3 myLastPoint;

		private static Vector3 mouseInWorld()
		{
			return Camera.main.ScreenToWorldPoint(Input.mousePosition);
		}

		private void OnMouseDown()
		{
			myIsPressed = true;
			myIsDragging = false;
			myLastPoint = mouseInWorld();
		}

		private void Update()
		{
			if (!myIsPressed || !Input.GetMouseButton(0) || (!myIsDragging && !isDragEnabled))
				return;
			Vector3 point = mouseInWorld();
			Vector3 step = new Vector3(point.x - myLastPoint.x, point.y - myLastPoint.y, 0f);
			if (step.x == 0f && step.y == 0f)
				return;
			myLastPoint = point;
			if (!myIsDragging)
			{
				myIsDragging = true;
				if (onDragStart != null)
					onDragStart();
			}
			if (onDragMove != null)
				onDragMove(step);
		}

		private void OnMouseUp()
		{
			if (!myIsPressed)
				return;
			myIsPressed = false;
			if (myIsDragging)
			{
				myIsDragging = false;
				if (onDragEnd != null)
					onDragEnd();
			}
			else if (onClick != null)
				onClick();
		}

		private void OnMouseEnter()
		{
			if (onHoverEnter != null)
				onHoverEnter();
		}

		private void OnMouseExit()
		{
			if (onHoverLeave != null)
				onHoverLeave();
		}
	}
}
