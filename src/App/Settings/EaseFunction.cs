namespace App.Settings
{
	/// <summary>An easing curve: the eased progress for a linear progress from 0 to 1.</summary>
	public delegate float EaseFunction(float t);
}
