namespace ni.ui.alignment
{
	/// <summary>Puts the target's point of the anchor at the same point of the other box (CENTER: centre on centre).</summary>
	public class CC : Layout
	{
		private readonly NIContainer myOther;
		private readonly Anchor myAnchor;

		public CC(NIContainer target, NIContainer other, Anchor anchor) : base(target)
		{
			myOther = other;
			myAnchor = anchor;
		}

		public override void apply()
		{
			Anchor.place(((NIContainer)myTarget).getAlignmentHolder(), myAnchor, myOther.getAlignmentHolder(), myAnchor, 0f, 0f);
		}
	}
}
