using System.Collections.Generic;

namespace C
{
	/// <summary>
	/// A dictionary whose lookups give the value type's default on a miss.
	/// set and get; a(k) tells whether the key is held, b(k) removes, A() clears.
	/// </summary>
	public class KeyedMap<K, V>
	{
		private readonly Dictionary<K, V> myItems = new Dictionary<K, V>();

		public void set(K key, V value)
		{
			myItems[key] = value;
		}

		public V get(K key)
		{
			V value;
			myItems.TryGetValue(key, out value);
			return value;
		}

		public bool a(K key)
		{
			return myItems.ContainsKey(key);
		}

		public bool b(K key)
		{
			return myItems.Remove(key);
		}

		public void A()
		{
			myItems.Clear();
		}
	}
}
