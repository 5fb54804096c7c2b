// Stand-in for the Unity engine: an axis-aligned box.
namespace UnityEngine
{
	/// <summary>
	/// Axis-aligned box stored as centre and size, with min, max and extents derived from them;
	/// Encapsulate widens the corners and recomputes both, and IntersectRay's slab test clamps the
	/// distance to 0 when the ray starts inside.
	/// </summary>
	public struct Bounds
	{
		public Vector3 center;
		public Vector3 size;

		public Bounds(Vector3 center, Vector3 size)
		{
			this.center = center;
			this.size = size;
		}

		public Vector3 extents
		{
			get { return size * 0.5f; }
		}

		public Vector3 min
		{
			get { return center - extents; }
		}

		public Vector3 max
		{
			get { return center + extents; }
		}

		public bool Contains(Vector3 point)
		{
			Vector3 lo = min;
			Vector3 hi = max;
			return point.x >= lo.x && point.x <= hi.x && point.y >= lo.y && point.y <= hi.y && point.z >= lo.z && point.z <= hi.z;
		}

		public bool Intersects(Bounds other)
		{
			return min.x <= other.max.x && max.x >= other.min.x && min.y <= other.max.y && max.y >= other.min.y && min.z <= other.max.z && max.z >= other.min.z;
		}

		public void Encapsulate(Vector3 point)
		{
			Vector3 lo = Vector3.Min(min, point);
			Vector3 hi = Vector3.Max(max, point);
			center = (lo + hi) * 0.5f;
			size = hi - lo;
		}

		public void Encapsulate(Bounds other)
		{
			Encapsulate(other.min);
			Encapsulate(other.max);
		}

		/// <summary>Slab test: whether the ray meets the box, and the distance along it.</summary>
		public bool IntersectRay(Ray ray, out float distance)
		{
			float near = float.NegativeInfinity;
			float far = float.PositiveInfinity;
			Vector3 lo = min;
			Vector3 hi = max;
			for (int axis = 0; axis < 3; axis++)
			{
				float origin = ray.origin[axis];
				float direction = ray.direction[axis];
				if (System.Math.Abs(direction) < 1e-8f)
				{
					if (origin < lo[axis] || origin > hi[axis])
					{
						distance = 0f;
						return false;
					}
					continue;
				}
				float t1 = (lo[axis] - origin) / direction;
				float t2 = (hi[axis] - origin) / direction;
				if (t1 > t2)
				{
					float swap = t1;
					t1 = t2;
					t2 = swap;
				}
				near = System.Math.Max(near, t1);
				far = System.Math.Min(far, t2);
			}
			distance = System.Math.Max(near, 0f);
			return near <= far && far >= 0f;
		}
	}
}
