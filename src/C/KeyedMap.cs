using System.Collections.Generic;

namespace C
{
	/// <summary>
	/// A dictionary whose lookups give the value type's default on a miss.
	/// set, get and remove; containsKey tells whether the key is held, clear empties it.
	/// </summary>
	public class KeyedMap<K, V>
	{
		private readonly Dictionary<K, V> myItems = new Dictionary<K, V>();

		public void set(K key, V value)
		{
			myItems[key] = value;
		}

		/// <summary>The value under the key; the default on a miss or a null key.</summary>
		public V get(K key)
		{
			V value;
			if (key != null)
				myItems.TryGetValue(key, out value);
			else
				value = default(V);
			return value;
		}

		public bool containsKey(K key)
		{
			return myItems.ContainsKey(key);
		}

		public bool remove(K key)
		{
			return myItems.Remove(key);
		}

		/// <summary>The value as a flag: false unless it is a true bool.</summary>
		public bool getBool(K key)
		{
			return get(key) is bool flag && flag;
		}

		public int Count
		{
			get { return myItems.Count; }
		}

		public void clear()
		{
			myItems.Clear();
		}
	}
}
