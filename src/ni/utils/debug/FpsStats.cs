using ni.core;
using UnityEngine;

namespace ni.utils.debug
{
	/// <summary>
	/// Shows the frame rate at the screen's top right corner, as the boot manager last measured it.
	/// </summary>
	public class FpsStats : MonoBehaviour
	{
		private void OnGUI()
		{
			GUI.Label(new Rect(Screen.width - 100, 0, 100, 20), BaseBootManager.Fps.ToString("0", System.Globalization.CultureInfo.InvariantCulture));
		}
	}
}
