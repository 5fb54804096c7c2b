namespace ni.ui.alignment
{
	/// <summary>Puts the target's top centre at the other box's top centre.</summary>
	public class CT : Layout
	{
		private static readonly Anchor TopCentre = new Anchor(0.5f, 0f);
		private readonly NIContainer myOther;

		public CT(NIContainer target, NIContainer other) : base(target)
		{
			myOther = other;
		}

		public override void apply()
		{
			Anchor.place(((NIContainer)myTarget).getAlignmentHolder(), TopCentre, myOther.getAlignmentHolder(), TopCentre, 0f, 0f);
		}
	}
}
