namespace ni.animation.mesh
{
	/// <summary>
	/// How an animator changes its sequence: Normal after the current one ends, Force at once, Del
	/// dropping the queued ones.
	/// </summary>
	public enum SequenceSwitchType
	{
		Normal,
		Force,
		Del
	}
}
