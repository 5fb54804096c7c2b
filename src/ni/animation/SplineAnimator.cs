using ni.game.based;

namespace ni.animation
{
	/// <summary>
	/// An object drawn along a spline rather than from a mesh's frames; it keeps what it shows and
	/// draws nothing.
	/// </summary>
	public class SplineAnimator : BaseObject
	{
	}
}
