using a;
using Behaviours;
using ni.game.based;

namespace LevelEditing
{
	/// <summary>
	/// The door of a building: the picture it opens and shuts on.
	/// </summary>
	public class DoorOpenComponent : ComponentKey
	{
		public static readonly int TypeId = ComponentTypeKey.forType(typeof(DoorOpenComponent)).getId();

		public RendererHolder rendererHolder;

		public override void Reset()
		{
			rendererHolder = null;
		}
	}
}
