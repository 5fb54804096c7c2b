using a;
using Behaviours;
using ni.game.spots;

namespace LevelEditing
{
	/// <summary>
	/// Marks an entity as a spot of the level's walkable network.
	/// </summary>
	public class SpotComponent : ComponentKey
	{
		public static readonly int TypeId = ComponentTypeKey.forType(typeof(SpotComponent)).getId();

		public Spot Spot;

		public override void Reset()
		{
			Spot = null;
		}
	}
}
