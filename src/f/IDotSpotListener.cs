using UnityEngine;

namespace f
{
	/// <summary>
	/// Hears where the spot of a dot is being dragged (its world position).
	/// </summary>
	public interface IDotSpotListener
	{
		void onDotSpotMoved(Vector3 position);
	}
}
