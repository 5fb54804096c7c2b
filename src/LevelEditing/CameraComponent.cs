using a;
using Behaviours;

namespace LevelEditing
{
	/// <summary>
	/// The camera angle an entity's animator shows it from, out of the angles it has.
	/// </summary>
	public class CameraComponent : ComponentKey
	{
		public static readonly int TypeId = ComponentTypeKey.forType(typeof(CameraComponent)).getId();

		private int myCameraIndex;
		private int myCamerasCount = 1;

		/// <summary>Chooses the angle; an index past the angles wraps around.</summary>
		public void setCameraIndex(int cameraIndex, int camerasCount)
		{
			myCamerasCount = camerasCount < 1 ? 1 : camerasCount;
			myCameraIndex = ((cameraIndex % myCamerasCount) + myCamerasCount) % myCamerasCount;
		}

		/// <summary>Chooses the angle nearest the direction (radians, counter-clockwise from the right).</summary>
		public void setCameraDirection(float direction)
		{
			myCameraIndex = getCameraIndexForDirection(direction, myCamerasCount);
		}

		/// <summary>
		/// Of the count angles, spread evenly around the circle from the right, the index of the one
		/// nearest the direction (radians).
		/// </summary>
		public static int getCameraIndexForDirection(float direction, int camerasCount)
		{
			int count = camerasCount < 1 ? 1 : camerasCount;
			float degrees = direction * UnityEngine.Mathf.Rad2Deg;
			return ((int)System.Math.Round(degrees / (360f / count)) % count + count) % count;
		}

		public int getCameraIndex()
		{
			return myCameraIndex;
		}

		public override void Reset()
		{
			myCameraIndex = 0;
			myCamerasCount = 1;
		}
	}
}
