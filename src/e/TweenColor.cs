using UnityEngine;

namespace e
{
	/// <summary>
	/// Tints an object's image with a colour and an alpha; updateShader would hand them to the
	/// renderer, and there is no renderer here, so the values are only kept.
	/// </summary>
	public class TweenColor : MonoBehaviour
	{
		public Color color = Color.white;
		public float alpha = 1f;

		public void updateShader()
		{
		}
	}
}
