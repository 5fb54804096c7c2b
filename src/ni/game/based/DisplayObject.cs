namespace ni.game.based
{
	/// <summary>
	/// A plain container of displayed objects, such as a layer of a level.
	/// </summary>
	public class DisplayObject : BaseObject
	{
	}
}
