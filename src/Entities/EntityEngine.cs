using System;
using System.Collections.Generic;
using a;
using Behaviours;
using C;
using e;
using LevelEditing;
using ni.game.based;

namespace Entities
{
	/// <summary>
	/// Creates the entities of the game's world, keeps the living ones and answers queries on their
	/// components. Destroying an entity unbinds its features and destroys the object that shows it.
	/// </summary>
	public class EntityEngine
	{
		private readonly List<GameEntity> myEntities = new List<GameEntity>();
		private readonly List<KeyValuePair<EntityMatcher, IEntityListener>> myListeners = new List<KeyValuePair<EntityMatcher, IEntityListener>>();

		public GameEntity createEntity()
		{
			GameEntity entity = new GameEntity();
			myEntities.Add(entity);
			return entity;
		}

		/// <summary>Has the listener hear the destroying of the entities the matcher takes.</summary>
		public void addEntityListener(EntityMatcher matcher, IEntityListener listener)
		{
			myListeners.Add(new KeyValuePair<EntityMatcher, IEntityListener>(matcher, listener));
		}

		public T createComponent<T>() where T : ComponentKey, new()
		{
			return new T();
		}

		public void destroyEntity(Entity entity)
		{
			if (!entity.myIsAlive)
				return;
			foreach (KeyValuePair<EntityMatcher, IEntityListener> listener in myListeners.ToArray())
				if (listener.Key.matches(entity))
					listener.Value.entityRemoved(entity);
			ActionCleanupComponent cleanup = entity.getComponent<ActionCleanupComponent>(ActionCleanupComponent.TypeId);
			if (cleanup != null && cleanup.myGameObjectDescriptor != null)
				cleanup.myGameObjectDescriptor.unbind((GameEntity)entity);
			entity.myIsAlive = false;
			myEntities.Remove((GameEntity)entity);
			TransformDataComponent2 transform = entity.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId);
			BaseObject view = transform == null ? null : transform.getBaseObject();
			entity.resetComponents();
			if (view != null && view.isAlive())
				view.destroy();
		}

		public int getComponentKey<T>() where T : ComponentKey
		{
			return ComponentTypeKey.forType(typeof(T)).getId();
		}

		public EntityMatcher allOfComponents(params Type[] types)
		{
			return new EntityMatcher(types, true);
		}

		public EntityMatcher anyOfComponents(params Type[] types)
		{
			return new EntityMatcher(types, false);
		}

		/// <summary>The living entities the matcher takes, oldest first.</summary>
		public EntityCollection<Entity> getEntities(EntityMatcher matcher)
		{
			List<Entity> result = new List<Entity>();
			foreach (GameEntity entity in myEntities)
				if (matcher.matches(entity))
					result.Add(entity);
			return new EntityCollection<Entity>(result);
		}
	}
}
