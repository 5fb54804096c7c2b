namespace ni.ui.alignment
{
	/// <summary>Puts the target under the other box: its top centre at the other's bottom centre.</summary>
	public class CB : Layout
	{
		private readonly NIContainer myOther;

		public CB(NIContainer target, NIContainer other) : base(target)
		{
			myOther = other;
		}

		public override void apply()
		{
			Anchor.place(((NIContainer)myTarget).getAlignmentHolder(), new Anchor(0.5f, 0f), myOther.getAlignmentHolder(), new Anchor(0.5f, 1f), 0f, 0f);
		}
	}
}
