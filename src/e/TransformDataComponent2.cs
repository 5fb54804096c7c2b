using a;
using Behaviours;
using ni.animation;
using ni.animation.mesh;
using ni.game.based;
using ni.utils.str;
using UnityEngine;

namespace e
{
	/// <summary>
	/// Where an entity stands in the grid layer (x, y; z orders the drawing) and the object that
	/// shows it, which follows these values.
	/// </summary>
	public class TransformDataComponent2 : ComponentKey
	{
		public static readonly int TypeId = ComponentTypeKey.forType(typeof(TransformDataComponent2)).getId();
		private BaseObject myView;
		private float myX;
		private float myY;
		private float myZ;
		private float myWidth = 1f;
		private float myHeight = 1f;
		private float myWidthScale = 1f;
		private float myHeightScale = 1f;
		public bool visible = true;

		private static AnimationTimings myDefaultInfo = new AnimationTimings();

		/// <summary>Makes the defaults an animator without data gets afresh, at the game's start.</summary>
		public static void initialize()
		{
			myDefaultInfo = new AnimationTimings();
		}

		/// <summary>The data of the animator with the name; an unknown name gives the defaults.</summary>
		public static AnimationTimings getConfigInfo(Str animatorName)
		{
			return AnimatorRegistry.getInfo(animatorName) ?? myDefaultInfo;
		}

		/// <summary>Binds the showing object; the entity takes the object's place as its own.</summary>
		public void setDrawer(BaseObject view)
		{
			myView = view;
			Vector3 position = view.transform.localPosition;
			myX = position.x;
			myY = position.y;
			myZ = position.z;
		}

		public BaseObject getBaseObject()
		{
			return myView;
		}

		public float x
		{
			get { return myX; }
			set { myX = value; recalcTransform(); }
		}

		public float y
		{
			get { return myY; }
			set { myY = value; recalcTransform(); }
		}

		public float z
		{
			get { return myZ; }
			set { myZ = value; recalcTransform(); }
		}

		/// <summary>The horizontal scale (negative when the picture is flipped).</summary>
		public float getScaleX()
		{
			return myWidthScale;
		}

		public float getScaleY()
		{
			return myHeightScale;
		}

		/// <summary>Sets both scales and shows them.</summary>
		public void setScale(float scaleX, float scaleY)
		{
			setWidthScale(scaleX);
			setHeightScale(scaleY);
			update();
		}

		/// <summary>Sets the horizontal scale (the same as setWidthScale); updateAABB shows it.</summary>
		public void setScaleX(float scale)
		{
			setWidthScale(scale);
		}

		/// <summary>The showing object's turn about the view axis, in degrees.</summary>
		public float getRotation()
		{
			return myView == null ? 0f : myView.transform.localEulerAngles.z;
		}

		/// <summary>The x of the entity's place (the same as x).</summary>
		public float positionX
		{
			get { return x; }
			set { x = value; }
		}

		/// <summary>Shows the size, so that the bounds read afterwards are the scaled ones (the same as update).</summary>
		public void updateAABB()
		{
			update();
		}

		public Vector2 getPosition()
		{
			return new Vector2(myX, myY);
		}

		public void setPosition(float newX, float newY)
		{
			myX = newX;
			myY = newY;
			recalcTransform();
		}

		public void setPosition(float newX, float newY, float newZ)
		{
			setPosition(new Vector3(newX, newY, newZ));
		}

		public void setPosition(Vector3 position)
		{
			myX = position.x;
			myY = position.y;
			myZ = position.z;
			recalcTransform();
		}

		/// <summary>The showing object's place in the world.</summary>
		public Vector3 getWorldPosition()
		{
			return myView == null ? new Vector3(myX, myY, myZ) : myView.transform.position;
		}

		public float ownerLocalPositionX
		{
			get { return myView.transform.localPosition.x; }
			set { setViewPosition(0, value); }
		}

		public float ownerLocalPositionY
		{
			get { return myView.transform.localPosition.y; }
			set { setViewPosition(1, value); }
		}

		public float ownerLocalPositionZ
		{
			get { return myView.transform.localPosition.z; }
			set { setViewPosition(2, value); }
		}

		/// <summary>
		/// Moves the view on the axis, and the entity's place with it, so that the place reads back
		/// where the view is (a self-based worker's base is placed this way).
		/// </summary>
		private void setViewPosition(int axis, float value)
		{
			Vector3 position = myView.transform.localPosition;
			position[axis] = value;
			myView.transform.localPosition = position;
			if (axis == 0)
				myX = value;
			else if (axis == 1)
				myY = value;
			else
				myZ = value;
		}

		public void setWidth(float width)
		{
			myWidth = width;
		}

		public void setHeight(float height)
		{
			myHeight = height;
		}

		public void setWidthScale(float scale)
		{
			myWidthScale = scale;
		}

		public void setHeightScale(float scale)
		{
			myHeightScale = scale;
		}

		/// <summary>Applies the size to the showing object.</summary>
		public void update()
		{
			if (myView != null)
				myView.transform.localScale = new Vector3(myWidthScale, myHeightScale, 1f);
		}

		/// <summary>Puts the showing object at the entity's place.</summary>
		public void recalcTransform()
		{
			if (myView != null)
				myView.transform.localPosition = new Vector3(myX, myY, myZ);
		}

		public override void Reset()
		{
			myView = null;
			myX = myY = myZ = 0f;
			myWidth = myHeight = myWidthScale = myHeightScale = 1f;
			visible = true;
		}
	}
}
