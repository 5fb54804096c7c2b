using Behaviours;
using LevelEditing;
using ni.ai.b3;
using ni.animation.mesh;
using ni.game.logic;
using ni.utils.str;

namespace rescueteam.ai
{
	/// <summary>
	/// Plays, once to its end, the sequence the worker's work ends with (the blackboard's
	/// actorSequenceOnFinish, which the work sets); goes on at once when there is none.
	/// </summary>
	public class PlayFinishSequenceNode : Node
	{
		public PlayFinishSequenceNode() : base("PlayFinishSequence")
		{
		}

		public override NodeResult doJob(GameEntity entity, Blackboard blackboard, NodeResult status = NodeResult.Running)
		{
			Blackboard.StackEntry entry = blackboard.getCurrentNode();
			if (entry.myInt == 0)
			{
				string sequence = blackboard.getStringVar(SystemStrings.str_actorSequenceOnFinish);
				blackboard.setStringVar(SystemStrings.str_actorSequenceOnFinish, null);
				if (string.IsNullOrEmpty(sequence))
					return NodeResult.Success;
				entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.TypeId).getMeshAnimator().setSequence(Str.create(sequence), SequenceSwitchType.Force);
				entry.myInt = 1;
				entity.getComponent<AnimationFinalizer>(AnimationFinalizer.TypeId).Finish(() => entry.myInt = 2);
			}
			return entry.myInt == 2 ? NodeResult.Success : NodeResult.Running;
		}
	}
}
