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

		public static T getOrAddComponent<T>(GameObject gameObject) where T : Component
		{
			T component = gameObject.GetComponent<T>();
			return component != null ? component : gameObject.AddComponent<T>();
		}
	}
}
