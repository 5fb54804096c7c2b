using ni.utils.json;
using ni.utils.str;
using UnityEngine;

namespace ni.serialization
{
	/// <summary>
	/// Reads values out of one JSON object.
	/// </summary>
	public class JsonSerializer
	{
		private readonly JSONNode myRoot;

		public JsonSerializer(JSONNode root)
		{
			myRoot = root;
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

		/// <summary>The node under the key, null for a missing key.</summary>
		public JSONNode getJSONNode(string key)
		{
			return myRoot.getField(key);
		}
	}
}
