using LevelEditing;

namespace ni.game.logic
{
	/// <summary>
	/// The roles the level's entities play (EntityRegistry lists them).
	/// </summary>
	public class RoleManager
	{
		/// <summary>Forgets every entity's role, when a level goes.</summary>
		public void removeAllRoles()
		{
			EntityRegistry.removeAll();
		}
	}
}
