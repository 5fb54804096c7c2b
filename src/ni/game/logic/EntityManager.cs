using System.Collections.Generic;
using App.Settings;
using Behaviours;
using LevelEditing;
using ni.game.logic.features;
using ni.serialization;
using ni.utils.str;

namespace ni.game.logic
{
	/// <summary>
	/// The objects' descriptors, one per object name, and binding entities to them: a bound entity
	/// takes its descriptor's role and features.
	/// </summary>
	public class EntityManager
	{
		/// <summary>Sets up an entity that has just taken a role of the kind.</summary>
		public delegate void RoleTypeHandler(GameEntity entity, Str role);

		private readonly Dictionary<Str, GameObjectDescriptor> myDescriptors = new Dictionary<Str, GameObjectDescriptor>();
		private readonly Dictionary<Str, RoleTypeHandler> myRoleTypeHandlers = new Dictionary<Str, RoleTypeHandler>();

		/// <summary>Reads a descriptor for each object of the data's "objects".</summary>
		public void loadDescriptors(JsonSerializer data)
		{
			myDescriptors.Clear();
			JsonSerializer objects = data.getObject("objects");
			foreach (string objectName in objects.getKeys())
			{
				Str name = Str.create(objectName);
				myDescriptors[name] = new GameObjectDescriptor(name, objects.getObject(objectName));
			}
		}

		/// <summary>The descriptor of the object name, or null.</summary>
		public GameObjectDescriptor getGameObjectDescriptor(Str objectName)
		{
			GameObjectDescriptor descriptor;
			return objectName != null && myDescriptors.TryGetValue(objectName, out descriptor) ? descriptor : null;
		}

		/// <summary>The descriptor of the objects with the role, or null.</summary>
		public GameObjectDescriptor getDescriptor(Str role)
		{
			foreach (GameObjectDescriptor descriptor in myDescriptors.Values)
				if (descriptor.getRole() == role)
					return descriptor;
			return null;
		}

		public void registerRoleTypeHandler(Str roleType, RoleTypeHandler handler)
		{
			myRoleTypeHandlers[roleType] = handler;
		}

		public RoleTypeHandler getRoleTypeHandler(Str roleType)
		{
			RoleTypeHandler handler;
			myRoleTypeHandlers.TryGetValue(roleType, out handler);
			return handler;
		}

		public List<GameEntity> getEntitiesWithRole(Str role)
		{
			return EntityRegistry.getEntitiesWithRole(role);
		}

		/// <summary>
		/// Binds the entity to the descriptor of its object name: it takes the role, each feature is
		/// bound to it, and EntityBindActionEvent is sent. An object with no descriptor stays unbound.
		/// </summary>
		public void bindEntity(GameEntity entity)
		{
			GameObjectDescriptor descriptor = getGameObjectDescriptor(entity.getComponent<InteractionComponent>(InteractionComponent.TypeId).getName());
			if (descriptor == null)
				return;
			((ActionCleanupComponent)entity.add(ActionCleanupComponent.TypeId)).myGameObjectDescriptor = descriptor;
			((EntityRegistry)entity.add(EntityRegistry.TypeId)).setRole(descriptor.getRole());
			foreach (FeatureBase feature in descriptor.getFeatures())
				feature.bind(entity);
			GameContext.eventBus.fireEvent(new EntityBindActionEvent(entity));
		}
	}
}
