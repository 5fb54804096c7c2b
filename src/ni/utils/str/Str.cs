/*
 * Every instance comes from a pool shared across the process. create looks up or adds the text
 * under a lock, and no entry is ever removed, so instances live for the whole run.
 */
using System.Collections.Generic;

namespace ni.utils.str
{
	/// <summary>
	/// Interned text: equal text always gives the same instance, so callers may compare by reference.
	/// </summary>
	public sealed class Str
	{
		private static readonly Dictionary<string, Str> myPool = new Dictionary<string, Str>();

		/// <summary>
		/// This is set after the pool exists, so Empty is the pooled instance that create("") also
		/// returns.
		/// </summary>
		public static readonly Str Empty = create("");

		private readonly string myText;

		private Str(string text)
		{
			myText = text;
		}

		public static Str create(string text)
		{
			// Null text gives null, not an instance.
			if (text == null)
				return null;
			lock (myPool)
			{
				Str result;
				if (!myPool.TryGetValue(text, out result))
				{
					result = new Str(text);
					myPool.Add(text, result);
				}
				return result;
			}
		}

		public string String
		{
			get { return myText; }
		}

		public static bool isNullOrEmpty(Str str)
		{
			return str == null || str.myText.Length == 0;
		}

		/// <summary>
		/// Each part is interned as well, so "a,,b" gives three parts, and the middle one is
		/// Str.Empty.
		/// </summary>
		public Str[] split(char separator)
		{
			string[] parts = myText.Split(separator);
			Str[] result = new Str[parts.Length];
			for (int i = 0; i < parts.Length; i++)
				result[i] = create(parts[i]);
			return result;
		}

		public override string ToString()
		{
			return myText;
		}
	}
}
