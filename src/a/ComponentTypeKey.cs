using System;
using System.Collections.Generic;

namespace a
{
	/// <summary>
	/// The key of a component type: forType(type) gives the type's key, whose getId() is its stable id.
	/// </summary>
	public sealed class ComponentTypeKey
	{
		private static readonly Dictionary<Type, ComponentTypeKey> myKeys = new Dictionary<Type, ComponentTypeKey>();
		private static readonly List<ComponentTypeKey> myKeysById = new List<ComponentTypeKey>();

		private readonly Type myType;
		private readonly int myId;

		private ComponentTypeKey(Type type, int id)
		{
			myType = type;
			myId = id;
		}

		public static ComponentTypeKey forType(Type type)
		{
			lock (myKeys)
			{
				ComponentTypeKey key;
				if (!myKeys.TryGetValue(type, out key))
				{
					key = new ComponentTypeKey(type, myKeysById.Count);
					myKeys.Add(type, key);
					myKeysById.Add(key);
				}
				return key;
			}
		}

		/// <summary>The component type with the id.</summary>
		public static Type typeOf(int id)
		{
			lock (myKeys)
				return myKeysById[id].myType;
		}

		public int getId()
		{
			return myId;
		}
	}
}
