using System.Collections.Generic;

namespace C
{
	/// <summary>
	/// A list of entities as the entity engine hands them out.
	/// </summary>
	public class EntityCollection<T>
	{
		private readonly List<T> myItems;

		public EntityCollection(List<T> items)
		{
			myItems = items;
		}

		public int size()
		{
			return myItems.Count;
		}

		public T get(int index)
		{
			return myItems[index];
		}
	}
}
