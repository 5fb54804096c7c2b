using ni.animation.mesh;
using Synchronization;

namespace a
{
	/// <summary>
	/// An animator as its finalizer sees it.
	/// </summary>
	public interface IFinalizableAnimator
	{
		bool isActive();

		/// <summary>Active, with the object and all its parents active.</summary>
		bool isActiveDeeply();

		/// <summary>Moves the animation on by the milliseconds and the whole frames.</summary>
		void update(int elapsedMilliseconds, int frames);

		/// <summary>
		/// Lets the current sequence run to its end: false means the callback will come when it ends,
		/// true that there is nothing to wait for.
		/// </summary>
		bool _sys_stopFinalization(ActionCallback callback, SequenceSwitchType switchType);
	}
}
