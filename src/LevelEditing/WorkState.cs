/*
 * Component holding a free-form map of work values keyed by Str. UnitWorkNode keeps worker and
 * target job progress in it, and Reset empties the map.
 */
using Behaviours;
using ni.utils.str;

namespace LevelEditing
{
	public class WorkState : ComponentKey
	{
		public static readonly int TypeId = global::a.ComponentTypeKey.forType(typeof(WorkState)).getId();

		public readonly global::C.KeyedMap<Str, object> values = new global::C.KeyedMap<Str, object>();

		public override void Reset()
		{
			this.values.clear();
		}
	}
}
