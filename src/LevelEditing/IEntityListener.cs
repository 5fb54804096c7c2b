using a;

namespace LevelEditing
{
	/// <summary>
	/// Hears entities of a query being created and destroyed.
	/// </summary>
	public interface IEntityListener
	{
		void entityAdded(Entity entity);

		void entityRemoved(Entity entity);
	}
}
