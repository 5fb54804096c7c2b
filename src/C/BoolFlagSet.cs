using System.Collections.Generic;

namespace C
{
	/// <summary>
	/// A growable list: set at an index past the end grows the list with defaults.
	/// </summary>
	public class BoolFlagSet<T>
	{
		private readonly List<T> myItems;

		public BoolFlagSet(int capacity)
		{
			myItems = new List<T>(capacity);
		}

		public int size()
		{
			return myItems.Count;
		}

		public bool isEmpty()
		{
			return myItems.Count == 0;
		}

		public T get(int index)
		{
			return myItems[index];
		}

		public void add(T item)
		{
			myItems.Add(item);
		}

		public void set(int index, T item)
		{
			while (myItems.Count <= index)
				myItems.Add(default(T));
			myItems[index] = item;
		}

		public void clear()
		{
			myItems.Clear();
		}
	}
}
