using UnityEngine;

namespace ni.camera
{
	public static class CameraUtils
	{
		/// <summary>Stops the camera from showing the named layer.</summary>
		public static void excludeLayer(Camera camera, string layerName)
		{
			camera.cullingMask &= ~(1 << LayerMask.NameToLayer(layerName));
		}

		/// <summary>The x of the main camera's left edge in the world.</summary>
		public static float getMinX()
		{
			Camera camera = Camera.main;
			return camera.transform.position.x - camera.orthographicSize * Screen.width / Screen.height;
		}

		/// <summary>The x of the main camera's right edge in the world.</summary>
		public static float getMaxX()
		{
			Camera camera = Camera.main;
			return camera.transform.position.x + camera.orthographicSize * Screen.width / Screen.height;
		}

		/// <summary>The x the right edge would have on a 16:9 screen.</summary>
		public static float getMaxX16x9()
		{
			Camera camera = Camera.main;
			return camera.transform.position.x + camera.orthographicSize * 16f / 9f;
		}
	}
}
