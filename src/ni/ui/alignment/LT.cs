namespace ni.ui.alignment
{
	/// <summary>Puts the target's left top corner at the other box's left top corner.</summary>
	public class LT : Layout
	{
		private readonly NIContainer myOther;

		public LT(NIContainer target, NIContainer other) : base(target)
		{
			myOther = other;
		}

		public override void apply()
		{
			Anchor.lt(((NIContainer)myTarget).getAlignmentHolder(), myOther.getAlignmentHolder(), 0f, 0f, Anchor.TOP_LEFT);
		}
	}
}
