/*
 * Parse reads the text with System.Text.Json (trailing commas allowed, comments skipped), and
 * fromElement builds the tree from it recursively. ToString writes the tree back out. The kind of
 * a node depends on which of its fields is set: an object has myFields, an array has myItems, and
 * a plain value has neither.
 */
using System.Collections.Generic;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace ni.utils.json
{
	/// <summary>
	/// One node of a JSON text: an object (keys in file order), an array, or a plain value whose text
	/// is in Value (numbers and booleans as written, null for JSON null and containers).
	/// </summary>
	public class JSONNode
	{
		private static readonly JsonSerializerOptions myStringOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		/// <summary>
		/// Holds the keys in the order they were first set, because the dictionary does not keep
		/// any order; write walks this list.
		/// </summary>
		private readonly List<string> myKeys;
		private readonly Dictionary<string, JSONNode> myFields;
		private readonly List<JSONNode> myItems;
		private readonly bool myIsString;

		public string Value;

		private JSONNode(List<string> keys, Dictionary<string, JSONNode> fields, List<JSONNode> items, string value, bool isString)
		{
			myKeys = keys;
			myFields = fields;
			myItems = items;
			Value = value;
			myIsString = isString;
		}

		public static JSONNode newObject()
		{
			return new JSONNode(new List<string>(), new Dictionary<string, JSONNode>(), null, null, false);
		}

		public static JSONNode newArray()
		{
			return new JSONNode(null, null, new List<JSONNode>(), null, false);
		}

		/// <summary>A plain value: a string, or a number or boolean written as its text.</summary>
		public static JSONNode newValue(string value, bool isString)
		{
			return new JSONNode(null, null, null, value, isString);
		}

		public bool isObject()
		{
			return myFields != null;
		}

		public List<string> getKeys()
		{
			return myKeys == null ? new List<string>() : new List<string>(myKeys);
		}

		public bool isArray()
		{
			return myItems != null;
		}

		/// <summary>The field under the key, null when it is absent or this is not an object.</summary>
		public JSONNode getField(string key)
		{
			JSONNode node = null;
			if (myFields != null)
				myFields.TryGetValue(key, out node);
			return node;
		}

		/// <summary>
		/// Only for objects. Setting a key that is already present replaces its value but keeps its
		/// place, so a key that appears twice in parsed text takes the later value at the earlier
		/// position.
		/// </summary>
		public void setField(string key, JSONNode value)
		{
			if (!myFields.ContainsKey(key))
				myKeys.Add(key);
			myFields[key] = value;
		}

		public int count()
		{
			// For an object this counts its fields; for a plain value it is 0.
			return myItems != null ? myItems.Count : myFields != null ? myFields.Count : 0;
		}

		public JSONNode getItem(int index)
		{
			return myItems[index];
		}

		public void addItem(JSONNode item)
		{
			myItems.Add(item);
		}

		public static JSONNode Parse(string text)
		{
			// Every string is copied out of the document before it is disposed, so the tree stays
			// valid after the using block.
			using (JsonDocument document = JsonDocument.Parse(text, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
				return fromElement(document.RootElement);
		}

		private static JSONNode fromElement(JsonElement element)
		{
			switch (element.ValueKind)
			{
				case JsonValueKind.Object:
					JSONNode result = newObject();
					foreach (JsonProperty property in element.EnumerateObject())
						result.setField(property.Name, fromElement(property.Value));
					return result;
				case JsonValueKind.Array:
					JSONNode array = newArray();
					foreach (JsonElement item in element.EnumerateArray())
						array.addItem(fromElement(item));
					return array;
				case JsonValueKind.String:
					return newValue(element.GetString(), true);
				case JsonValueKind.Null:
					// A JSON null has a null Value and is not marked as a string.
					return newValue(null, false);
				default:
					// Numbers and true or false keep their raw text, so 1.50 stays "1.50" and is
					// written back the same way.
					return newValue(element.GetRawText(), false);
			}
		}

		/// <summary>The node as JSON text, indented with tabs.</summary>
		public override string ToString()
		{
			StringBuilder text = new StringBuilder();
			write(text, 0);
			return text.ToString();
		}

		private void write(StringBuilder text, int depth)
		{
			if (myFields != null)
			{
				text.Append('{');
				for (int i = 0; i < myKeys.Count; i++)
				{
					// For example, {"a":1} at depth 0 is written as "{", a newline, a tab, "\"a\":
					// 1", a newline and "}".
					text.Append(i == 0 ? "\n" : ",\n").Append('\t', depth + 1).Append(quote(myKeys[i])).Append(": ");
					myFields[myKeys[i]].write(text, depth + 1);
				}
				// An empty object is written as "{}", with no line break inside.
				text.Append(myKeys.Count == 0 ? "" : "\n" + new string('\t', depth)).Append('}');
			}
			else if (myItems != null)
			{
				text.Append('[');
				for (int i = 0; i < myItems.Count; i++)
				{
					text.Append(i == 0 ? "\n" : ",\n").Append('\t', depth + 1);
					myItems[i].write(text, depth + 1);
				}
				text.Append(myItems.Count == 0 ? "" : "\n" + new string('\t', depth)).Append(']');
			}
			else
				text.Append(Value == null ? "null" : myIsString ? quote(Value) : Value);
		}

		private static string quote(string value)
		{
			// Serializing the string adds the quotes and escapes quotes, backslashes and control
			// characters.
			return System.Text.Json.JsonSerializer.Serialize(value, myStringOptions);
		}
	}
}
