namespace ni.animation.mesh
{
	/// <summary>
	/// What a part of an object is for: a plain picture, an indicator above it, the bounds that
	/// others may not walk into, or a hot zone.
	/// </summary>
	public enum PartTypeEnum
	{
		normal,
		indicator,
		bounds,
		hotzone
	}
}
