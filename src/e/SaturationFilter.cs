using UnityEngine;

namespace e
{
	/// <summary>
	/// A screen filter adjusting hue, saturation, brightness and alpha (hsba) plus a colour
	/// adjustment; updateShader would hand them to the renderer, and there is none here.
	/// </summary>
	public class SaturationFilter : MonoBehaviour
	{
		public Vector4 hsba = new Vector4(0f, 1f, 0f, 1f);
		public Vector4 colorAdjust = Vector4.zero;

		public void updateShader()
		{
		}

		public void destroy()
		{
			Object.Destroy(this);
		}
	}
}
