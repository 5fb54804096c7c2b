/*
 * Component storing an entity's layer number. The number is saved under the layerNumber key and
 * read back as 0 when that key is missing, and Reset also returns it to 0.
 */
using Behaviours;
using ni.serialization;

namespace LevelEditing
{
	public class LayerState : ComponentKey
	{
		public static int TypeId = global::a.ComponentTypeKey.forType(typeof(LayerState)).getId();

		public int layerNumber;

		public override void Reset()
		{
			this.layerNumber = 0;
		}

		public override void serialize(JsonSerializer serializer)
		{
			base.serialize(serializer);
			serializer.@add("layerNumber", this.layerNumber);
		}

		public override void unSerialize(JsonSerializer serializer)
		{
			base.unSerialize(serializer);
			this.layerNumber = serializer.getInt("layerNumber", 0);
		}
	}
}
