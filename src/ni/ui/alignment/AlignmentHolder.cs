using ni.game.based;
using ni.utils.calc;
using ni.utils.str;
using UnityEngine;

namespace ni.ui.alignment
{
	/// <summary>
	/// The box an object is laid out by: its position is the box's top left corner, and its width
	/// and height are variables that others can read.
	/// </summary>
	public class AlignmentHolder
	{
		private static readonly Str str_width = Str.create("width");
		private static readonly Str str_height = Str.create("height");

		private readonly BaseObject myOwner;
		private readonly CalcVarFloat myWidth = new CalcVarFloat(str_width, 0f);
		private readonly CalcVarFloat myHeight = new CalcVarFloat(str_height, 0f);

		public AlignmentHolder(BaseObject owner)
		{
			myOwner = owner;
		}

		public CalcVarBase getWidthCalcVar()
		{
			return myWidth;
		}

		public CalcVarBase getHeightCalcVar()
		{
			return myHeight;
		}

		public void setSize(float width, float height)
		{
			myWidth.setValue(width);
			myHeight.setValue(height);
		}

		/// <summary>The world point at the fractions of the box, from its left and from its top.</summary>
		public Vector3 getPoint(float fromLeft, float fromTop)
		{
			return myOwner.transform.position + new Vector3(fromLeft * myWidth.asFloat(), -fromTop * myHeight.asFloat(), 0f);
		}

		/// <summary>Moves the box (its depth stays) so that its point at the fractions lies at the world point.</summary>
		public void placePoint(float fromLeft, float fromTop, Vector3 point)
		{
			Vector3 offset = getPoint(fromLeft, fromTop) - myOwner.transform.position;
			myOwner.transform.position = new Vector3(point.x - offset.x, point.y - offset.y, myOwner.transform.position.z);
		}
	}
}
