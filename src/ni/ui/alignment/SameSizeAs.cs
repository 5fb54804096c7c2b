using ni.game.based;
using UnityEngine;

namespace ni.ui.alignment
{
	/// <summary>Gives the target the other box's size: a container's box, or any other object's picture.</summary>
	public class SameSizeAs : Layout
	{
		private readonly NIContainer myOther;

		public SameSizeAs(BaseObject target, NIContainer other) : base(target)
		{
			myOther = other;
		}

		public override void apply()
		{
			NIContainer container = myTarget as NIContainer;
			if (container != null)
			{
				container.setControlWidth(myOther.getControlWidth());
				container.setControlHeight(myOther.getControlHeight());
			}
			else
				myTarget.setPlaneSize(new Vector2(myOther.getControlWidth(), myOther.getControlHeight()));
		}
	}
}
