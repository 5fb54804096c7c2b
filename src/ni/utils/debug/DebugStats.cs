using ni.core;
using UnityEngine;

namespace ni.utils.debug
{
	/// <summary>
	/// Shows the frame rate of the last second in the screen's top left corner.
	/// </summary>
	public class DebugStats : MonoBehaviour
	{
		private string myText = "";

		/// <summary>Takes the frame rate just measured.</summary>
		public void onFutureIntervalUpdated()
		{
			myText = "FPS: " + BaseBootManager.Fps.ToString("0.0", System.Globalization.CultureInfo.InvariantCulture);
		}

		private void OnGUI()
		{
			GUI.Label(new Rect(0, 20, 200, 20), myText);
		}
	}
}
