namespace LevelEditing
{
	/// <summary>
	/// What the level editor's HUD panel works on: B the layers (the panel it starts on), a the dots
	/// of the current object.
	/// </summary>
	public enum EditorMode
	{
		B,
		a
	}
}
