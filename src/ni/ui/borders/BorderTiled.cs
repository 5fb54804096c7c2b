using ni.camera;
using ni.game.based;
using ni.utils.str;
using UnityEngine;

namespace ni.ui.borders
{
	/// <summary>
	/// A border around the screen tiled from a picture: it keeps its picture, tile size, width and
	/// the rectangle it frames, and draws nothing.
	/// </summary>
	public class BorderTiled : BaseObject
	{
		public Str myTexture;
		public float myTileSize;
		public float myWidth;
		/// <summary>The framed rectangle in the world.</summary>
		public Rect myRect;

		public void initialize(Str texture, float tileSize, float width)
		{
			myTexture = texture;
			myTileSize = tileSize;
			myWidth = width;
		}

		public void show()
		{
			setActive(true);
		}

		public void hide()
		{
			setActive(false);
		}

		/// <summary>Frames the screen as the main camera shows it now.</summary>
		public void setSizeAndPosition()
		{
			Vector3 min = CameraUtils.getLeftBottomPoint();
			Vector3 max = CameraUtils.getRightTopPoint();
			myRect = new Rect(min.x, min.y, max.x - min.x, max.y - min.y);
		}
	}
}
