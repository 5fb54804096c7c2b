using UnityEngine;

namespace rescueteam.ui
{
	/// <summary>
	/// The tooltip that tells of an achievement just made, shown at its offset.
	/// </summary>
	public class AchieveFoundWindow : ni.ui.UIWindowBaseObject
	{
		public Vector3 myPositionOffset;

		public override void showNow()
		{
			transform.localPosition = myPositionOffset;
			base.showNow();
		}
	}
}
