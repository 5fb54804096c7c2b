using System;
using a;

namespace Entities
{
	/// <summary>
	/// Which entities a query takes: those with all of the component types, or with any of them.
	/// </summary>
	public class EntityMatcher
	{
		private readonly Type[] myTypes;
		private readonly bool myNeedsAll;

		public EntityMatcher(Type[] types, bool needsAll)
		{
			myTypes = types;
			myNeedsAll = needsAll;
		}

		/// <summary>The finished query (the matcher is its own builder).</summary>
		public EntityMatcher build()
		{
			return this;
		}

		public bool matches(Entity entity)
		{
			foreach (Type type in myTypes)
			{
				bool has = entity.getComponent<Behaviours.ComponentKey>(ComponentTypeKey.forType(type).getId()) != null;
				if (has != myNeedsAll)
					return has;
			}
			return myNeedsAll;
		}
	}
}
