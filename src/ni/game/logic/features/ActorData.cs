using ni.utils.str;

namespace ni.game.logic.features
{
	/// <summary>
	/// One actor an object's work needs: the role it comes from and the sequence it runs to the work with.
	/// </summary>
	public class ActorData
	{
		public Str myActorRole;
		public Str myActorRunSequence;
		/// <summary>Gives the sequence the actor works with, when the work's own is to be replaced; null for none.</summary>
		public StrProvider myActorSequenceDelegate;
	}
}
