using UnityEngine;

namespace ni.ui.borders
{
	/// <summary>
	/// The 4:3 part of the screen, the part every player sees whatever the screen's shape: it keeps
	/// that rectangle (in the world, from the main camera) and draws nothing.
	/// </summary>
	public class WorkScreen4x3 : MonoBehaviour
	{
		public Rect myWorkArea;

		private void Start()
		{
			Camera camera = Camera.main;
			float halfHeight = camera.orthographicSize;
			float halfWidth = halfHeight * 4f / 3f;
			Vector3 centre = camera.transform.position;
			myWorkArea = new Rect(centre.x - halfWidth, centre.y - halfHeight, 2f * halfWidth, 2f * halfHeight);
		}
	}
}
