using ni.utils.str;

namespace ni.game.logic.features
{
	/// <summary>
	/// One actor an object's work needs: the role it comes from, the sequence it runs to the work
	/// with, the one it works with and the one it plays when done, the result it brings back, the dot
	/// it stands at, and how it and the object turn to each other.
	/// </summary>
	public class ActorData
	{
		public Str myActorRole;
		public Str myActorRunSequence;
		/// <summary>Gives the sequence the actor works with, when the work's own is to be replaced; null for none.</summary>
		public StrProvider myActorSequenceDelegate;
		private Str mySequence;
		public Str myActorSequenceOnFinish = Str.Empty;
		public Str myResult;
		public Str myInteractionDot;
		/// <summary>The camera angle the actor works from; negative: it turns to the object.</summary>
		public int myOrientationCamera = -1;
		public bool myRotateTargetToActor;
		public Str myRotateActorToTargetDot;
		public Str myRotateTargetToActorDot;

		/// <summary>The sequence the actor works with (the delegate's when it has one).</summary>
		public Str myActorSequence
		{
			get { return myActorSequenceDelegate != null ? myActorSequenceDelegate() : mySequence; }
			set { mySequence = value; }
		}
	}
}
