namespace ni.game.based.text
{
	/// <summary>How the lines of a text line up.</summary>
	public enum NITextAlignmentOptions
	{
		Left,
		Center,
		Right
	}
}
