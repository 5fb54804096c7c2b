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

		/// <summary>The item at the index; the default past the end (a fresh set reads as all defaults).</summary>
		public T get(int index)
		{
			return index < myItems.Count ? myItems[index] : default(T);
		}

		/// <summary>Takes the item at the index out of the list and gives it.</summary>
		public T removeAt(int index)
		{
			T item = myItems[index];
			myItems.RemoveAt(index);
			return item;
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
