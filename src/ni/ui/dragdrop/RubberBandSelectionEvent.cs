using ni.events;
using UnityEngine;

namespace ni.ui.dragdrop
{
	/// <summary>
	/// Sent when a rubber band is let go: its bounds in viewport space (x, y from 0 to 1 over the
	/// screen; z deep enough to take every object the camera shows).
	/// </summary>
	public class RubberBandSelectionEvent : AbstractEvent
	{
		public readonly Bounds bounds;

		public RubberBandSelectionEvent(Bounds bounds)
		{
			this.bounds = bounds;
		}
	}
}
