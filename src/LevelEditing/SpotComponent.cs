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
		public static readonly int TypeId = P.A(typeof(SpotComponent)).A();

		public Spot Spot;

		public override void Reset()
		{
			Spot = null;
		}
	}
}
