/*
 * Draws "Build: " plus GameContext.buildVersion as a size-12 white label in a 200×20 box at the
 * top-left corner of the screen.
 */
using UnityEngine;

using ni.events;
using App.Settings;

namespace ni.core {
public class BuildVersionStats : MonoBehaviour {
	private static readonly Rect myBuildVersionRect = new Rect(0, 0, 200, 20);
	private static readonly GUIStyle myStyle = new GUIStyle() {
		fontSize = 12,
		normal = new GUIStyleState {
			textColor = Color.white
		}
	};
	
	void OnGUI() {
		GUI.Label(myBuildVersionRect, "Build: " + GameContext.buildVersion, myStyle);
	}
}

}
