using a;
using Behaviours;

namespace LevelEditing
{
	/// <summary>
	/// Whether an entity may be switched on and off; a locked one keeps its state.
	/// </summary>
	public class ActivatableComponent : ComponentKey
	{
		public static readonly int TypeId = ComponentTypeKey.forType(typeof(ActivatableComponent)).getId();

		public bool myEnableLocked;

		public override void Reset()
		{
			myEnableLocked = false;
		}
	}
}
