/*
 * Reports success once the entity's path follower has reached the end of its path, keeps running
 * until then, and fails when the entity has no path follower.
 */
using Behaviours;
using LevelEditing;
using ni.ai.b3;

namespace rescueteam.ai
{
	/// <summary>
	/// Waits until the entity has walked its whole way.
	/// </summary>
	public class WaitArrivedNode : Node
	{
		public WaitArrivedNode() : base("WaitArrived")
		{
		}

		public override NodeResult doJob(GameEntity entity, Blackboard blackboard, NodeResult status = NodeResult.Running)
		{
			PathFollowerComponent follower = entity.getComponent<PathFollowerComponent>(PathFollowerComponent.TypeId);
			if (follower == null)
				return NodeResult.Failure;
			// A position at or past the path's count means the end is reached: with 3 points,
			// currentPos 3 succeeds, and an empty path succeeds at once.
			return follower.currentPos >= follower.myPath.Count ? NodeResult.Success : NodeResult.Running;
		}
	}
}
