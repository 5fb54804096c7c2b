// Stand-in for the Unity engine: text drawn at an object's place; the screen print shows it.
namespace UnityEngine
{
	public class TextMesh : Component
	{
		public string text = "";
		public int fontSize;
		public Color color = Color.white;
	}
}
