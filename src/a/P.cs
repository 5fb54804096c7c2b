using System;
using System.Collections.Generic;

namespace a
{
	/// <summary>
	/// The key of a component type: P.A(type) gives the type's key, whose A() is its stable id.
	/// </summary>
	public sealed class P
	{
		private static readonly Dictionary<Type, P> myKeys = new Dictionary<Type, P>();
		private static readonly List<P> myKeysById = new List<P>();

		private readonly Type myType;
		private readonly int myId;

		private P(Type type, int id)
		{
			myType = type;
			myId = id;
		}

		public static P A(Type type)
		{
			lock (myKeys)
			{
				P key;
				if (!myKeys.TryGetValue(type, out key))
				{
					key = new P(type, myKeysById.Count);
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

		public int A()
		{
			return myId;
		}
	}
}
