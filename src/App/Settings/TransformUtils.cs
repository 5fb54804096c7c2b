using UnityEngine;

namespace App.Settings
{
	public static class TransformUtils
	{
		public static void setPositionZ(Transform transform, float z)
		{
			Vector3 position = transform.localPosition;
			transform.localPosition = new Vector3(position.x, position.y, z);
		}

		/// <summary>Puts the transform's object and all below it on the layer.</summary>
		public static void setLayerRecursively(Transform transform, int layer)
		{
			transform.gameObject.layer = layer;
			for (int i = 0; i < transform.childCount; i++)
				setLayerRecursively(transform.GetChild(i), layer);
		}

		/// <summary>The position moved up by dy.</summary>
		public static Vector3 addY(Vector3 position, float dy)
		{
			return new Vector3(position.x, position.y + dy, position.z);
		}

		/// <summary>The position moved along z by dz.</summary>
		public static Vector3 addZ(Vector3 position, float dz)
		{
			return new Vector3(position.x, position.y, position.z + dz);
		}

		/// <summary>Keeps the object in front of the main camera, at the distance, wherever the camera goes.</summary>
		public static void attachToCamera(Transform transform, float distance)
		{
			transform.SetParent(Camera.main.transform, false);
			transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, distance);
		}

		/// <summary>Anchors the object to the screen: it stays in front of the main camera at the distance (the same as attachToCamera).</summary>
		public static void setAnchor(Transform transform, float distance)
		{
			attachToCamera(transform, distance);
		}

		/// <summary>Moves the object right by dx.</summary>
		public static void translateX(Transform transform, float dx)
		{
			transform.localPosition = addX(transform.localPosition, dx);
		}

		/// <summary>The position moved right by dx.</summary>
		public static Vector3 addX(Vector3 position, float dx)
		{
			return new Vector3(position.x + dx, position.y, position.z);
		}

		public static T getOrAddComponent<T>(GameObject gameObject) where T : Component
		{
			T component = gameObject.GetComponent<T>();
			return component != null ? component : gameObject.AddComponent<T>();
		}

		/// <summary>The component of the object the given one is on, added when it has none.</summary>
		public static T getOrAddComponent<T>(Component onObject) where T : Component
		{
			return getOrAddComponent<T>(onObject.gameObject);
		}
	}
}
