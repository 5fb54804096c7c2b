using System.Text.RegularExpressions;
using ni.serialization;
using ni.utils.json;
using ni.utils.str;

namespace ni.localization
{
	/// <summary>
	/// Translates "%key%" parts of a text with the strings file of the language
	/// (Config/Strings/&lt;language&gt;); a key the file lacks stays as it is.
	/// </summary>
	public class Localization
	{
		private static readonly Regex myKeys = new Regex("%([^%\\s]+)%");
		private JsonSerializer myStrings;

		public void setLanguage(string language)
		{
			myStrings = JsonSerializer.createFromTextFile(Str.create("Config/Strings/" + language), false);
		}

		public string getStr(string text)
		{
			if (text == null)
				return null;
			if (myStrings == null)
				setLanguage("en");
			return myKeys.Replace(text, match =>
			{
				JSONNode node = myStrings == null ? null : myStrings.getJSONNode(match.Groups[1].Value);
				return node == null || node.Value == null ? match.Value : node.Value;
			});
		}

		public string getStr(Str text)
		{
			return text == null ? null : getStr(text.String);
		}
	}
}
