using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

namespace ni.utils.json
{
	/// <summary>
	/// One node of a parsed JSON text: an object (keys in file order), an array, or a plain value
	/// whose text is in Value (numbers and booleans as written, null for JSON null and containers).
	/// </summary>
	public class JSONNode
	{
		private readonly List<string> myKeys;
		private readonly Dictionary<string, JSONNode> myFields;
		private readonly List<JSONNode> myItems;

		public string Value;

		private JSONNode(List<string> keys, Dictionary<string, JSONNode> fields, List<JSONNode> items, string value)
		{
			myKeys = keys;
			myFields = fields;
			myItems = items;
			Value = value;
		}

		public bool isObject()
		{
			return myFields != null;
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

		public int count()
		{
			return myItems != null ? myItems.Count : myFields != null ? myFields.Count : 0;
		}

		public JSONNode getItem(int index)
		{
			return myItems[index];
		}

		public static JSONNode Parse(string text)
		{
			using (JsonDocument document = JsonDocument.Parse(text, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
				return fromElement(document.RootElement);
		}

		private static JSONNode fromElement(JsonElement element)
		{
			switch (element.ValueKind)
			{
				case JsonValueKind.Object:
					List<string> keys = new List<string>();
					Dictionary<string, JSONNode> fields = new Dictionary<string, JSONNode>();
					foreach (JsonProperty property in element.EnumerateObject())
					{
						if (!fields.ContainsKey(property.Name))
							keys.Add(property.Name);
						fields[property.Name] = fromElement(property.Value);
					}
					return new JSONNode(keys, fields, null, null);
				case JsonValueKind.Array:
					List<JSONNode> items = new List<JSONNode>();
					foreach (JsonElement item in element.EnumerateArray())
						items.Add(fromElement(item));
					return new JSONNode(null, null, items, null);
				case JsonValueKind.String:
					return new JSONNode(null, null, null, element.GetString());
				case JsonValueKind.Null:
					return new JSONNode(null, null, null, null);
				default:
					return new JSONNode(null, null, null, element.GetRawText());
			}
		}
	}
}
