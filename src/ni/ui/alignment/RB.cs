namespace ni.ui.alignment
{
	/// <summary>Puts the target's left top corner at the other box's right bottom corner.</summary>
	public class RB : Layout
	{
		private readonly NIContainer myOther;

		public RB(NIContainer target, NIContainer other) : base(target)
		{
			myOther = other;
		}

		public override void apply()
		{
			Anchor.rb(((NIContainer)myTarget).getAlignmentHolder(), myOther.getAlignmentHolder(), 0f, 0f, Anchor.TOP_LEFT);
		}
	}
}
