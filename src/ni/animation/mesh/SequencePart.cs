using ni.game.based;
using ni.utils.str;

namespace ni.animation.mesh
{
	/// <summary>
	/// A named part attached to an object, such as an indicator.
	/// </summary>
	public class SequencePart
	{
		public readonly Str mySequenceName;
		public readonly BaseObject mySequencePart;

		public SequencePart(Str name, BaseObject part)
		{
			mySequenceName = name;
			mySequencePart = part;
		}
	}
}
