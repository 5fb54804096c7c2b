namespace ni.ui.alignment
{
	/// <summary>
	/// A point of a box, as fractions of its width from the left and of its height from the top;
	/// lt, rb, lb and rt put a box's point at a corner of another box.
	/// </summary>
	public class Anchor
	{
		public static readonly Anchor TOP_LEFT = new Anchor(0f, 0f);
		public static readonly Anchor TOP_RIGHT = new Anchor(1f, 0f);
		public static readonly Anchor CENTER = new Anchor(0.5f, 0.5f);

		public readonly float fromLeft;
		public readonly float fromTop;

		public Anchor(float fromLeft, float fromTop)
		{
			this.fromLeft = fromLeft;
			this.fromTop = fromTop;
		}

		/// <summary>Puts the target's point at the other box's point, moved by dx to the right and dy up.</summary>
		public static void place(AlignmentHolder target, Anchor targetPoint, AlignmentHolder other, Anchor otherPoint, float dx, float dy)
		{
			UnityEngine.Vector3 point = other.getPoint(otherPoint.fromLeft, otherPoint.fromTop);
			target.placePoint(targetPoint.fromLeft, targetPoint.fromTop, point + new UnityEngine.Vector3(dx, dy, 0f));
		}

		/// <summary>Puts the target's point at the other box's left top corner.</summary>
		public static void lt(AlignmentHolder target, AlignmentHolder other, float dx, float dy, Anchor targetPoint)
		{
			place(target, targetPoint, other, TOP_LEFT, dx, dy);
		}

		/// <summary>Puts the target's point at the other box's right bottom corner.</summary>
		public static void rb(AlignmentHolder target, AlignmentHolder other, float dx, float dy, Anchor targetPoint)
		{
			place(target, targetPoint, other, new Anchor(1f, 1f), dx, dy);
		}

		/// <summary>Puts the target's point at the other box's left bottom corner.</summary>
		public static void lb(AlignmentHolder target, AlignmentHolder other, float dx, float dy, Anchor targetPoint)
		{
			place(target, targetPoint, other, new Anchor(0f, 1f), dx, dy);
		}

		/// <summary>Puts the target's point at the other box's right top corner.</summary>
		public static void rt(AlignmentHolder target, AlignmentHolder other, float dx, float dy, Anchor targetPoint)
		{
			place(target, targetPoint, other, TOP_RIGHT, dx, dy);
		}
	}
}
