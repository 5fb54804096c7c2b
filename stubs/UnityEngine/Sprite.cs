// Stand-in for the Unity engine: an image. The game's art is not shipped, so every sprite is a blank
// placeholder that keeps the resource path it was loaded from as its name.
namespace UnityEngine
{
	public class Sprite : Object
	{
	}

	public class SpriteRenderer : Component
	{
		public Sprite sprite;
		public Color color = Color.white;
		public bool enabled = true;
	}
}
