namespace App.Settings
{
	/// <summary>
	/// An easing for a tween: a kind, or a curve of its own; it serves where an easing curve is asked for.
	/// </summary>
	public class TweenEasing
	{
		private readonly EaseFunction myFunction;

		public TweenEasing(EaseFunction function)
		{
			myFunction = function;
		}

		public TweenEasing(EaseKind kind)
		{
			myFunction = kind == EaseKind.easeIn ? EasingFunctions.easeIn : kind == EaseKind.easeOut ? EasingFunctions.easeOut : EasingFunctions.linear;
		}

		public static implicit operator EaseFunction(TweenEasing easing)
		{
			return easing == null ? null : easing.myFunction;
		}
	}
}
