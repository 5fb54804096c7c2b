// Stand-in for the Unity engine: a text resource.
namespace UnityEngine
{
	public class TextAsset : Object
	{
		private readonly string myText;

		public TextAsset(string text)
		{
			myText = text;
		}

		public string text
		{
			get { return myText; }
		}
	}
}
