// Stand-in for the Unity engine: colliders, whose world bounds the raycasts and mouse messages use.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;

		public virtual Bounds bounds
		{
			get { return new Bounds(transform.position, Vector3.zero); }
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		public override Bounds bounds
		{
			get
			{
				Vector3 scale = transform.lossyScale;
				Vector3 worldSize = Vector3.Scale(size, scale);
				worldSize = new Vector3(System.Math.Abs(worldSize.x), System.Math.Abs(worldSize.y), System.Math.Abs(worldSize.z));
				return new Bounds(transform.TransformPoint(center), worldSize);
			}
		}
	}
}
