using System.Collections.Generic;
using a;
using Behaviours;
using e;
using LevelEditing;
using ni.ai.b3;
using ni.algo.graph;
using ni.game.logic.workqueue;
using ni.game.spots;
using ni.utils.str;
using UnityEngine;

namespace ni.game.units
{
	public static class UnitsManager
	{
		/// <summary>Gives the unit a blackboard that runs the tree.</summary>
		public static void insertBrain(GameEntity entity, Node tree)
		{
			BlackboardState state = (BlackboardState)entity.add(BlackboardState.TypeId);
			state.blackboard = new Blackboard(entity);
			state.blackboard.setRootTask(tree);
		}

		/// <summary>
		/// Sends the character along the spots to the target (to the dot, or to the dot with the
		/// name); straight to it when the spots give no way.
		/// </summary>
		public static void sendCharacterToFollowTarget(GameEntity character, Entity target, Str dotName = null, Dot dot = null)
		{
			PathFollowerComponent follower = character.getComponent<PathFollowerComponent>(PathFollowerComponent.TypeId);
			follower.reset();
			follower.hasDestination = true;
			List<Node<SpotNode>> path = WorkerBaseFeature.findPath(character, target, dotName);
			if (path == null)
			{
				follower.myPath.Add(dot != null ? BlockerComponent.getDot(target, dot) : BlockerComponent.getDot(target, dotName));
				return;
			}
			foreach (Node<SpotNode> node in path)
			{
				follower.myPath.Add(node.getValue().myPosition);
				if (node.getValue().myEntity != null)
					follower.myLastSpotNode = node.getValue();
			}
			if (dot != null)
				follower.myPath[follower.myPath.Count - 1] = BlockerComponent.getDot(target, dot);
		}

		/// <summary>
		/// Sends the character home along the spots to the base's dot (straight there when its object
		/// ignores spots, as it was sent to its work), running (with the bag it brings back when its
		/// work's result was one), and tells so (SendCharacterToBaseEvent).
		/// </summary>
		public static void sendCharacterToBase(GameEntity character, Entity baseEntity, Str dotName)
		{
			sendCharacterToFollowTarget(character, baseEntity, dotName);
			// One whose object ignores spots (a helicopter) goes straight to the base's dot, not along the ground's spots.
			ni.game.logic.GameObjectDescriptor descriptor = App.Settings.GameContext.entityManager.getGameObjectDescriptor(character);
			if (descriptor != null && descriptor.isIgnoreSpots())
			{
				PathFollowerComponent follower = character.getComponent<PathFollowerComponent>(PathFollowerComponent.TypeId);
				follower.myPath.Clear();
				follower.myPath.Add(BlockerComponent.getDot(baseEntity, dotName));
			}
			BlackboardState brain = character.getComponent<BlackboardState>(BlackboardState.TypeId);
			bool withBag = brain != null && brain.blackboard != null && brain.blackboard.getBoolVar(ni.game.logic.SystemStrings.str_actorBagOnFinish);
			character.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.TypeId).getMeshAnimator().setSequence(withBag ? ni.game.logic.SystemStrings.str_run1 : ni.game.logic.SystemStrings.str_run0);
			App.Settings.GameContext.eventBus.fireEvent(new SendCharacterToBaseEvent(character, baseEntity));
		}

		/// <summary>Runs the tree of every living entity that has a brain one step (the level's frame calls it).</summary>
		public static void update()
		{
			C.EntityCollection<Entity> units = App.Settings.GameContext.engine.getEntities(App.Settings.GameContext.engine.allOfComponents(typeof(BlackboardState)).build());
			for (int i = 0; i < units.size(); i++)
			{
				BlackboardState brain = units.get(i).getComponent<BlackboardState>(BlackboardState.TypeId);
				if (units.get(i).isAlive() && brain != null && brain.blackboard != null)
					brain.blackboard.tick();
			}
		}

		/// <summary>Puts the entity at the target's dot with the name.</summary>
		public static void placeEntityAtDot(GameEntity entity, Str dotName, Entity target)
		{
			placeEntityAtDot(entity, dotName, target, false, 0f, 0f, 0f);
		}

		/// <summary>Puts the entity at the target's dot with the name (in the world when asked), moved by the offsets.</summary>
		public static void placeEntityAtDot(GameEntity entity, Str dotName, Entity target, bool inWorld, float dx, float dy, float dz)
		{
			Dot dot = BlockerComponent.findDotByIdAndData(target, dotName);
			Vector3 position = dot == null ? BlockerComponent.getPosition(target, null, inWorld) : BlockerComponent.calculatePositionFromEntityToSpace(target, dot, null, inWorld);
			entity.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId).setPosition(position + new Vector3(dx, dy, dz));
		}
	}
}
