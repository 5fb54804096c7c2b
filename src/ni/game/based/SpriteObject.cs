using ni.serialization;
using ni.utils.str;
using UnityEngine;

namespace ni.game.based
{
	/// <summary>
	/// An object showing the sprite at a resource path ("sprite" in a layout).
	/// </summary>
	public class SpriteObject : BaseObject
	{
		protected Str myPath;

		public void setSprite(Str path)
		{
			myPath = path;
			SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>() ?? AddComponent<SpriteRenderer>();
			spriteRenderer.sprite = Resources.Load<Sprite>(path.String);
		}

		protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate)
		{
			Str path = serializer.getStr("sprite");
			if (path != null)
				setSprite(path);
			base._unSerializeImpl(serializer, callOnCreate);
		}
	}
}
