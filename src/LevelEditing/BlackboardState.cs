/*
 * Component holding an entity's behaviour-tree blackboard, set back to null on Reset.
 */
using Behaviours;
using ni.ai.b3;

namespace LevelEditing
{
	public class BlackboardState : ComponentKey
	{
		public static readonly int TypeId = global::a.ComponentTypeKey.forType(typeof(BlackboardState)).getId();

		public Blackboard blackboard;

		public override void Reset()
		{
			this.blackboard = null;
		}
	}
}
