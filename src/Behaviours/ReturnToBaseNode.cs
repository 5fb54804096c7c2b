/*
 * Behaviour-tree action that sends the entity to the interaction dot of its worker base, if its
 * SpeedComponent links one.
 */
using ni.ai.b3;
using ni.game.units;

namespace Behaviours
{
	public class ReturnToBaseNode : Node
	{
		public ReturnToBaseNode(): base("ReturnToBaseNode")
		{
		}

		public override NodeResult doJob(GameEntity entity, Blackboard blackboard, NodeResult status = NodeResult.Running)
		{
			global::e.SpeedComponent speed = entity.getComponent<global::e.SpeedComponent>(global::e.SpeedComponent.TypeId);
			if (speed != null && speed.myWorkerBaseFeature != null)
			{
				UnitsManager.sendCharacterToBase(entity, speed.myWorkerBaseFeature.myWorkerBaseEntity, ni.utils.str.Str.create(speed.myWorkerBaseFeature.myDot));
			}
			// Success is returned even when no base is linked, so the tree moves on in either
			// case.
			return NodeResult.Success;
		}
	}
}
