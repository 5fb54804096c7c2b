/*
 * A parameterless delegate that returns a float speed; MoveSpeedComponent holds one.
 */
namespace LevelEditing
{
	public delegate float SpeedProvider();
}
