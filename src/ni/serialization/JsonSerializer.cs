using System.Collections.Generic;
using System.Globalization;
using ni.utils.json;
using ni.utils.str;
using UnityEngine;

namespace ni.serialization
{
	/// <summary>
	/// Reads and writes the values of one JSON object; each getter gives its default when the key is
	/// absent, and serialize gives the object as text.
	/// </summary>
	public class JsonSerializer
	{
		private readonly JSONNode myRoot;

		public JsonSerializer() : this(JSONNode.newObject())
		{
		}

		public JsonSerializer(JSONNode root)
		{
			myRoot = root;
		}

		/// <summary>Reads the resource text file at the path into the target.</summary>
		public static void unSerializeAsText(string path, IUnSerializable target)
		{
			target.unSerialize(createFromTextFile(Str.create(path), true));
		}

		public string serialize()
		{
			return myRoot.ToString();
		}

		public void add(string key, string value)
		{
			myRoot.setField(key, JSONNode.newValue(value, true));
		}

		public void add(string key, Str value)
		{
			add(key, value == null ? null : value.String);
		}

		public void add(string key, int value)
		{
			myRoot.setField(key, JSONNode.newValue(value.ToString(CultureInfo.InvariantCulture), false));
		}

		public void add(string key, float value)
		{
			myRoot.setField(key, JSONNode.newValue(value.ToString("R", CultureInfo.InvariantCulture), false));
		}

		public void add(string key, bool value)
		{
			myRoot.setField(key, JSONNode.newValue(value ? "true" : "false", false));
		}

		/// <summary>Sets the key to the node (a value, an object or an array).</summary>
		public void add(string key, JSONNode node)
		{
			myRoot.setField(key, node);
		}

		public Array addArray(string key)
		{
			JSONNode array = JSONNode.newArray();
			myRoot.setField(key, array);
			return new Array(array);
		}

		/// <summary>
		/// Loads the resource text file at the path (no extension). A missing file throws when it is
		/// required, and gives null otherwise.
		/// </summary>
		public static JsonSerializer createFromTextFile(Str path, bool required)
		{
			TextAsset asset = Resources.Load<TextAsset>(path.String);
			if (asset == null)
			{
				if (required)
					throw new System.IO.FileNotFoundException("resource not found: " + path);
				return null;
			}
			return new JsonSerializer(JSONNode.Parse(asset.text));
		}

		/// <summary>Reads a JSON file by its file path.</summary>
		public static JsonSerializer createFromDirectFile(string filePath)
		{
			return new JsonSerializer(JSONNode.Parse(System.IO.File.ReadAllText(filePath)));
		}

		/// <summary>The node under the key, null for a missing key.</summary>
		public JSONNode getJSONNode(string key)
		{
			return myRoot.getField(key);
		}

		private string getValue(string key)
		{
			JSONNode node = myRoot.getField(key);
			return node == null ? null : node.Value;
		}

		/// <summary>The object's keys, in file order.</summary>
		public List<string> getKeys()
		{
			return myRoot.getKeys();
		}

		/// <summary>The object under the key, null when there is none.</summary>
		public JsonSerializer getObject(string key)
		{
			JSONNode node = myRoot.getField(key);
			return node != null && node.isObject() ? new JsonSerializer(node) : null;
		}

		public string getString(string key, string defaultValue = "")
		{
			return getValue(key) ?? defaultValue;
		}

		/// <summary>The text under the key; Str.Empty when there is none.</summary>
		public Str getStr(string key)
		{
			return getStr(key, Str.Empty);
		}

		public Str getStr(string key, Str defaultValue)
		{
			string value = getValue(key);
			return value == null ? defaultValue : Str.create(value);
		}

		public int getInt(string key, int defaultValue = 0)
		{
			string value = getValue(key);
			int result;
			if (value != null && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
				return result;
			float number;
			if (value != null && float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
				return (int)number;
			return defaultValue;
		}

		public float getFloat(string key, float defaultValue = 0f)
		{
			string value = getValue(key);
			float result;
			if (value != null && float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
				return result;
			return defaultValue;
		}

		/// <summary>The number rounded to two decimals.</summary>
		public float getFloatRounded2(string key, float defaultValue)
		{
			return (float)System.Math.Round(getFloat(key, defaultValue), 2, System.MidpointRounding.AwayFromZero);
		}

		/// <summary>Gives the number (or the default) and whether the key holds one.</summary>
		public bool _getFloat(string key, out float value, float defaultValue = 0f)
		{
			value = getFloat(key, float.NaN);
			bool present = !float.IsNaN(value);
			if (!present)
				value = defaultValue;
			return present;
		}

		public bool getBool(string key, bool defaultValue = false)
		{
			string value = getValue(key);
			bool result;
			if (value != null && bool.TryParse(value, out result))
				return result;
			return defaultValue;
		}

		/// <summary>The array under the key, null when there is none.</summary>
		public Array getArray(string key)
		{
			JSONNode node = myRoot.getField(key);
			return node != null && node.isArray() ? new Array(node) : null;
		}

		public class Array
		{
			private readonly JSONNode myNode;

			internal Array(JSONNode node)
			{
				myNode = node;
			}

			public int size()
			{
				return myNode.count();
			}

			/// <summary>The plain value at the index, as text.</summary>
			public string getValue(int index)
			{
				return myNode.getItem(index).Value;
			}

			public JsonSerializer getItem(int index)
			{
				return new JsonSerializer(myNode.getItem(index));
			}

			/// <summary>Appends an empty object and gives its writer.</summary>
			public JsonSerializer addItem()
			{
				JsonSerializer item = new JsonSerializer();
				myNode.addItem(item.myRoot);
				return item;
			}
		}
	}
}
