using Behaviours;
using LevelEditing;
using ni.ai.b3;
using ni.game.logic;
using Synchronization;

namespace rescueteam.ai
{
	/// <summary>
	/// Runs, once, what the entity was sent to do at its place (its work state's "actionsAtPlace").
	/// </summary>
	public class ActionsAtPlaceNode : Node
	{
		public ActionsAtPlaceNode() : base("ActionsAtPlace")
		{
		}

		public override NodeResult doJob(GameEntity entity, Blackboard blackboard, NodeResult status = NodeResult.Running)
		{
			WorkState state = entity.getComponent<WorkState>(WorkState.TypeId);
			ActionCallback actions = state == null ? null : state.values.get(SystemStrings.str_actionsAtPlace) as ActionCallback;
			if (actions == null)
				return NodeResult.Failure;
			state.values.remove(SystemStrings.str_actionsAtPlace);
			actions();
			return NodeResult.Success;
		}
	}
}
