using a;

namespace Behaviours
{
	/// <summary>
	/// An entity of the game's world.
	/// </summary>
	public class GameEntity : Entity
	{
	}
}
