/*
 * Behaviour-tree condition that succeeds when the entity stands at the level spot whose
 * interaction name matches the one given at construction. It scans the current level's spots in
 * order and tests only the first spot with that name. It fails when there is no level, no spot
 * list or no such spot.
 */
using LevelEditing;
using ni.ai.b3;
using ni.game.based;
using ni.game.spots;
using ni.utils.str;

namespace Behaviours
{
	public class IsAtSpotNode : Node
	{
		private Str headingSpot;

		public IsAtSpotNode(Str spot): base("IfAtSpot")
		{
			this.headingSpot = spot;
		}

		public override NodeResult doJob(GameEntity entity, Blackboard blackboard, NodeResult status = NodeResult.Running)
		{
			EELevelObject levelObject = (EELevelObject)LevelObject.getLevelObject();
			if (levelObject != null)
			{
				global::C.EntityCollection<global::a.Entity> spots = levelObject.getSpots();
				if (spots == null)
				{
					return NodeResult.Failure;
				}
				
				for (int i = 0; i < spots.size(); i++)
				{
					global::a.Entity spot = spots.get(i);
					InteractionComponent interaction = spot.getComponent<InteractionComponent>(InteractionComponent.TypeId);
					if (interaction != null && interaction.getName() == this.headingSpot)
					{
						// A squared distance under 0.5 means closer than about 0.707 units: an
						// offset of (0.5, 0.4) gives 0.41 and succeeds.
						if ((spot.getComponent<global::e.TransformDataComponent2>(global::e.TransformDataComponent2.TypeId).getPosition() - entity.getComponent<global::e.TransformDataComponent2>(global::e.TransformDataComponent2.TypeId).getPosition()).sqrMagnitude < 0.5F)
						{
							return NodeResult.Success;
						}
						// Later spots with the same name are not checked.
						break;
					}
				}
			}
			return NodeResult.Failure;
		}
	}
}
