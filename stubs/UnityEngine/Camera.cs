// Stand-in for the Unity engine: an orthographic camera looking along +z; it converts between screen
// pixels and world points and renders nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public bool orthographic = true;
		public float orthographicSize = 5f;
		public Color backgroundColor = Color.black;
		public int cullingMask = -1;
		public float depth;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 10000f;

		/// <summary>The enabled camera tagged "MainCamera" of an active object, or null.</summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject gameObject in EngineHost.allObjects())
				{
					if (gameObject.tag != "MainCamera" || !gameObject.activeInHierarchy)
						continue;
					Camera camera = gameObject.GetComponent<Camera>();
					if (camera != null && camera.enabled)
						return camera;
				}
				return null;
			}
		}

		public static Camera[] allCameras
		{
			get
			{
				List<Camera> result = new List<Camera>();
				foreach (GameObject gameObject in EngineHost.allObjects())
					if (gameObject.activeInHierarchy)
						result.AddRange(gameObject.GetComponents<Camera>());
				return result.ToArray();
			}
		}

		/// <summary>World units per screen pixel.</summary>
		private float unitsPerPixel
		{
			get { return 2f * orthographicSize / Screen.height; }
		}

		/// <summary>A screen point (pixels from the bottom left; z: distance from the camera) in the world.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 screen)
		{
			Vector3 eye = transform.position;
			return new Vector3(eye.x + (screen.x - Screen.width * 0.5f) * unitsPerPixel, eye.y + (screen.y - Screen.height * 0.5f) * unitsPerPixel, eye.z + screen.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 world)
		{
			Vector3 eye = transform.position;
			return new Vector3((world.x - eye.x) / unitsPerPixel + Screen.width * 0.5f, (world.y - eye.y) / unitsPerPixel + Screen.height * 0.5f, world.z - eye.z);
		}

		/// <summary>A world point on the screen as a share of its width and height (0..1); z: distance from the camera.</summary>
		public Vector3 WorldToViewportPoint(Vector3 world)
		{
			Vector3 screen = WorldToScreenPoint(world);
			return new Vector3(screen.x / Screen.width, screen.y / Screen.height, screen.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 viewport)
		{
			return ScreenToWorldPoint(new Vector3(viewport.x * Screen.width, viewport.y * Screen.height, viewport.z));
		}

		public Ray ScreenPointToRay(Vector3 screen)
		{
			Vector3 origin = ScreenToWorldPoint(new Vector3(screen.x, screen.y, 0f));
			return new Ray(origin, Vector3.forward);
		}
	}
}
