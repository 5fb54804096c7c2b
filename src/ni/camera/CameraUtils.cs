using ni.utils.math;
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

		/// <summary>The world point at the screen's top right corner.</summary>
		public static Vector3 getRightTopPoint()
		{
			return Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height));
		}

		/// <summary>The world point at the screen's top left corner.</summary>
		public static Vector3 getLeftTopPoint()
		{
			return Camera.main.ScreenToWorldPoint(new Vector3(0f, Screen.height));
		}

		/// <summary>The y of the main camera's top edge in the world.</summary>
		public static float getMaxY()
		{
			Camera camera = Camera.main;
			return camera.transform.position.y + camera.orthographicSize;
		}

		/// <summary>The world point at the screen's bottom left corner.</summary>
		public static Vector3 getLeftBottomPoint()
		{
			return Camera.main.ScreenToWorldPoint(Vector3.zero);
		}

		/// <summary>The x the left edge would have on a 16:9 screen.</summary>
		public static float getMinX16x9()
		{
			Camera camera = Camera.main;
			return camera.transform.position.x - camera.orthographicSize * 16f / 9f;
		}

		/// <summary>Whether the screen is no wider than 4:3.</summary>
		public static bool isCurrentAspect_4x3_OrLess()
		{
			return Screen.width * 3 <= Screen.height * 4;
		}

		/// <summary>
		/// Fits the camera to the screen: it shows the given half width of the world, but its height
		/// stays between what a 21:9 and a 4:3 screen would show of that width.
		/// </summary>
		public static void adjustBetween_21x9_And_4x3(Camera camera, float halfWidth)
		{
			float aspect = Mathf.Clamp((float)Screen.width / Screen.height, 4f / 3f, 21f / 9f);
			camera.orthographicSize = halfWidth * 16f / 9f / aspect;
		}

		/// <summary>Gives the main camera's picture the saturation with a filter; 0 takes the filter away.</summary>
		public static void setMainCameraSaturation(float saturation)
		{
			Camera camera = Camera.main;
			if (camera == null)
				return;
			e.SaturationFilter filter = camera.GetComponent<e.SaturationFilter>();
			if (NIMathUtils.notZero(saturation))
			{
				if (filter == null)
					filter = camera.gameObject.AddComponent<e.SaturationFilter>();
				filter.hsba = new Vector4(0f, saturation, 0f, 1f);
				filter.updateShader();
			}
			else if (filter != null)
				filter.destroy();
		}

		/// <summary>The x the right edge would have on a 16:9 screen.</summary>
		public static float getMaxX16x9()
		{
			Camera camera = Camera.main;
			return camera.transform.position.x + camera.orthographicSize * 16f / 9f;
		}
	}
}
