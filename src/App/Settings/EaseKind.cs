namespace App.Settings
{
	/// <summary>The kinds of easing a tween can take.</summary>
	public enum EaseKind
	{
		easeIn,
		easeOut,
		Linear
	}
}
