using Behaviours;

namespace LevelEditing
{
	/// <summary>
	/// Marks an entity the game made for an object of its own (such as a worker base) rather than
	/// one placed in the level.
	/// </summary>
	public class TemplateComponent : ComponentKey
	{
	}
}
