using a;
using Behaviours;

namespace LevelEditing
{
	/// <summary>
	/// The camera angle an entity's animator shows it from, out of the angles it has.
	/// </summary>
	public class CameraComponent : ComponentKey
	{
		public static readonly int TypeId = P.A(typeof(CameraComponent)).A();

		private int myCameraIndex;
		private int myCamerasCount = 1;

		/// <summary>Chooses the angle; an index past the angles wraps around.</summary>
		public void setCameraIndex(int cameraIndex, int camerasCount)
		{
			myCamerasCount = camerasCount < 1 ? 1 : camerasCount;
			myCameraIndex = ((cameraIndex % myCamerasCount) + myCamerasCount) % myCamerasCount;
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
