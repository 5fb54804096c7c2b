using ni.game.based;

namespace ni.ui.alignment
{
	/// <summary>
	/// A rule a container applies when it lays itself out: it places (or sizes) its target by
	/// another box. The container puts the target of each of its rules back at its own corner first.
	/// </summary>
	public abstract class Layout
	{
		protected readonly BaseObject myTarget;

		protected Layout(BaseObject target)
		{
			myTarget = target;
		}

		/// <summary>What the rule places; null when it places nothing by itself.</summary>
		public BaseObject getTarget()
		{
			return myTarget;
		}

		public abstract void apply();
	}
}
