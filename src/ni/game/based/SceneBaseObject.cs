using a;
using App.Settings;
using C;
using e;
using LevelEditing;
using ni.serialization;
using ni.ui;
using UnityEngine;

namespace ni.game.based
{
	/// <summary>
	/// A screen made of a scene rather than a window layout: its content lies on three layers,
	/// background, gridground (the grid layer where the game's objects stand) and foreground, which
	/// prepareStructure builds. Once registered for updates, it walks the entities that follow a
	/// route, and runs the brains, every frame the game is not paused.
	/// </summary>
	public class SceneBaseObject : UIWindowBaseObject
	{
		public DisplayObject BackgroundLayer;
		public DisplayObject GridgroundLayer;
		public DisplayObject ForegroundLayer;

		private bool myIsUpdating;

		public DisplayObject getGridLayer()
		{
			return GridgroundLayer;
		}

		/// <summary>The data the scene was read from.</summary>
		private JsonSerializer myReadData;

		protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate)
		{
			myReadData = serializer;
			base._unSerializeImpl(serializer, callOnCreate);
		}

		/// <summary>
		/// Writes the parts of the data the scene was read from that the scene's own serialize leaves
		/// out (a level's scripts, properties, dialogs...), so that a scene written is read back whole.
		/// </summary>
		public virtual void serialize(JsonSerializer serializer)
		{
			if (myReadData == null)
				return;
			foreach (string key in myReadData.getKeys())
				if (serializer.getJSONNode(key) == null)
					serializer.add(key, myReadData.getJSONNode(key));
		}

		protected void registerForUpdates()
		{
			myIsUpdating = true;
		}

		/// <summary>Stops the scene's updates when it goes.</summary>
		protected void destroyCallback()
		{
			myIsUpdating = false;
		}

		private void Update()
		{
			if (!myIsUpdating || AppBootstrap.isGamePaused())
				return;
			ni.game.units.UnitsManager.update();
			EntityCollection<Entity> walkers = GameContext.engine.getEntities(GameContext.engine.allOfComponents(typeof(PathFollowerComponent), typeof(TransformDataComponent2)).build());
			for (int i = 0; i < walkers.size(); i++)
				walk(walkers.get(i), Time.deltaTime);
		}

		/// <summary>
		/// Moves the entity along its route by its speed (one unit a second without a speed provider);
		/// the walk ends at the last point or when the arrival condition holds.
		/// </summary>
		private static void walk(Entity entity, float seconds)
		{
			PathFollowerComponent follower = entity.getComponent<PathFollowerComponent>(PathFollowerComponent.TypeId);
			if (follower.myPaused || follower.currentPos >= follower.myPath.Count)
				return;
			TransformDataComponent2 transform = entity.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId);
			MoveSpeedComponent speed = entity.getComponent<MoveSpeedComponent>(MoveSpeedComponent.TypeId);
			float step = (speed != null && speed.speedProvider != null ? speed.speedProvider() : 1f) * seconds;
			Vector2 position = transform.getPosition();
			while (step > 0f && follower.currentPos < follower.myPath.Count)
			{
				Vector2 target = follower.myPath[follower.currentPos];
				float distance = (target - position).magnitude;
				if (distance > step)
				{
					position += (target - position) / distance * step;
					break;
				}
				position = target;
				step -= distance;
				follower.currentPos++;
			}
			transform.setPosition(position.x, position.y);
			if (follower.currentPos >= follower.myPath.Count || (follower.myArrivalPredicate != null && follower.myArrivalPredicate()))
			{
				follower.currentPos = follower.myPath.Count;
				follower.hasDestination = false;
				Synchronization.ActionCallback completed = follower.onPathComplete;
				follower.onPathComplete = null;
				if (completed != null)
					completed();
			}
		}
	}
}
