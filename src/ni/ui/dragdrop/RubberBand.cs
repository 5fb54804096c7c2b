using App.Settings;
using UnityEngine;

namespace ni.ui.dragdrop
{
	/// <summary>
	/// A band drawn with the left mouse button over empty space (no collider under the mouse where it
	/// is pressed): letting go sends RubberBandSelectionEvent with the band's bounds.
	/// </summary>
	public class RubberBand : MonoBehaviour
	{
		private bool myIsDrawing;
		private Vector3 myStart;

		/// <summary>The mouse's point as a share of the screen.</summary>
		private static Vector3 mouseInViewport()
		{
			Vector3 mouse = Input.mousePosition;
			return new Vector3(mouse.x / Screen.width, mouse.y / Screen.height, 0f);
		}

		private void Update()
		{
			if (Input.GetMouseButtonDown(0) && GameContext.windowManager.isRaycastHitsEmpty())
			{
				myIsDrawing = true;
				myStart = mouseInViewport();
			}
			if (myIsDrawing && !Input.GetMouseButton(0))
			{
				myIsDrawing = false;
				Bounds band = new Bounds(myStart, Vector3.zero);
				band.Encapsulate(mouseInViewport());
				band.size = new Vector3(band.size.x, band.size.y, 2f * Camera.main.farClipPlane);
				GameContext.eventBus.fireEvent(new RubberBandSelectionEvent(band));
			}
		}
	}
}
