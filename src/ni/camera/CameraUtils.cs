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
	}
}
