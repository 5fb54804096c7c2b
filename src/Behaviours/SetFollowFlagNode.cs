/*
 * Behaviour-tree action that switches the entity's path following on or off, as fixed at
 * construction, by setting the PathFollowerComponent walking flag, then succeeds at once.
 */
using ni.ai.b3;

namespace Behaviours
{
	public class SetFollowFlagNode : Node
	{
		private bool isFollow;

		public SetFollowFlagNode(bool follow): base("SetFollowFlag")
		{
			this.isFollow = follow;
		}

		public override NodeResult doJob(GameEntity entity, Blackboard blackboard, NodeResult status = NodeResult.Running)
		{
			entity.getComponent<LevelEditing.PathFollowerComponent>(LevelEditing.PathFollowerComponent.TypeId).isWalking = this.isFollow;
			return NodeResult.Success;
		}
	}
}
