using ni.serialization;

namespace Behaviours
{
	/// <summary>
	/// A component of an entity: Reset returns it to its defaults for reuse; serialize writes, and
	/// unSerialize reads, its part of the entity's data.
	/// </summary>
	public abstract class ComponentKey
	{
		public virtual void Reset()
		{
		}

		public virtual void serialize(JsonSerializer serializer)
		{
		}

		public virtual void unSerialize(JsonSerializer serializer)
		{
		}
	}
}
