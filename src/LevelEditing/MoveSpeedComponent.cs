using a;
using Behaviours;

namespace LevelEditing
{
	/// <summary>
	/// How fast an entity walks, in units a second, as its speed provider says at each step.
	/// </summary>
	public class MoveSpeedComponent : ComponentKey
	{
		public static readonly int TypeId = ComponentTypeKey.forType(typeof(MoveSpeedComponent)).getId();

		public SpeedProvider speedProvider;

		/// <summary>The speed provider under another name (the same as speedProvider).</summary>
		public SpeedProvider runSpeed
		{
			get { return speedProvider; }
			set { speedProvider = value; }
		}

		public override void Reset()
		{
			speedProvider = null;
		}
	}
}
