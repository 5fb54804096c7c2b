using System.Collections.Generic;

namespace C
{
	/// <summary>
	/// A stack that keeps at most its capacity of items, dropping the oldest; pop on an empty stack
	/// gives the default.
	/// </summary>
	public class BoundedStack<T>
	{
		private readonly int myCapacity;
		private readonly LinkedList<T> myItems = new LinkedList<T>();

		public BoundedStack(int capacity)
		{
			myCapacity = capacity;
		}

		public void push(T item)
		{
			myItems.AddLast(item);
			if (myItems.Count > myCapacity)
				myItems.RemoveFirst();
		}

		public T pop()
		{
			if (myItems.Count == 0)
				return default(T);
			T item = myItems.Last.Value;
			myItems.RemoveLast();
			return item;
		}
	}
}
