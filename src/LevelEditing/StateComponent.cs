using Behaviours;

namespace LevelEditing
{
	/// <summary>
	/// Marks an entity as a game object of the level, one with a state of its own.
	/// </summary>
	public class StateComponent : ComponentKey
	{
	}
}
