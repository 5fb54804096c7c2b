using UnityEngine;

namespace ni.game.based
{
	/// <summary>
	/// A picture of what a camera of its own sees, shown as a texture of the given size; _onCreated
	/// makes the camera once the size is set.
	/// </summary>
	public class OffscreenCameraTexture : BaseObject
	{
		public float myTextureSizeX;
		public float myTextureSizeY;
		private Camera myCamera;

		public void _onCreated()
		{
			if (myCamera != null)
				return;
			GameObject cameraObject = new GameObject("OffscreenCamera");
			cameraObject.transform.SetParent(transform, false);
			myCamera = cameraObject.AddComponent<Camera>();
			myCamera.orthographicSize = myTextureSizeY / 2f;
		}

		public Camera getCamera()
		{
			return myCamera;
		}
	}
}
