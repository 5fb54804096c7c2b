// Stand-in for the Unity engine: raycasts against the colliders' world bounds.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct RaycastHit
	{
		public Collider collider;
		public float distance;
		public Vector3 point;

		public Transform transform
		{
			get { return collider == null ? null : collider.transform; }
		}
	}

	public static class Physics
	{
		/// <summary>Every enabled collider of an active object that the ray meets, nearest first.</summary>
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = -1)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (GameObject gameObject in EngineHost.allObjects())
			{
				if (!gameObject.activeInHierarchy || (layerMask & (1 << gameObject.layer)) == 0)
					continue;
				foreach (Collider collider in gameObject.GetComponents<Collider>())
				{
					float distance;
					if (collider.enabled && collider.bounds.IntersectRay(ray, out distance) && distance <= maxDistance)
						hits.Add(new RaycastHit { collider = collider, distance = distance, point = ray.GetPoint(distance) });
				}
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits.ToArray();
		}

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = -1)
		{
			return RaycastAll(new Ray(origin, direction), maxDistance, layerMask);
		}
	}
}
