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
	/// takes its descriptor's role and features, and the bind hook runs on it. Also the fabrics that
	/// make an entity of a role, and the craft recipes ("craftRecipes" of the objects' data).
	/// </summary>
	public class GameObjectDescriptorManager
	{
		/// <summary>Sets up an entity that has just taken a role of the kind.</summary>
		public delegate void EntityFunction(GameEntity entity, Str role);

		/// <summary>Runs on an entity as it is bound (or unbound) to its descriptor.</summary>
		public delegate void DelegateBindingHook(GameEntity entity);

		public static DelegateBindingHook bindHook;
		public static DelegateBindingHook unbindHook;

		private readonly Dictionary<Str, System.Func<GameEntity>> myRoleFabrics = new Dictionary<Str, System.Func<GameEntity>>();
		private readonly Dictionary<Str, ni.game.logic.craft.CraftRecipe> myCraftRecipes = new Dictionary<Str, ni.game.logic.craft.CraftRecipe>();

		private readonly Dictionary<Str, GameObjectDescriptor> myDescriptors = new Dictionary<Str, GameObjectDescriptor>();
		private readonly Dictionary<Str, EntityFunction> myRoleTypeHandlers = new Dictionary<Str, EntityFunction>();

		/// <summary>Reads a descriptor for each object of the data's "objects".</summary>
		public void loadDescriptors(JsonSerializer data)
		{
			myDescriptors.Clear();
			myCraftRecipes.Clear();
			JsonSerializer.Array recipes = data.getArray("craftRecipes");
			for (int i = 0; recipes != null && i < recipes.size(); i++)
			{
				Str recipeName = Str.create(recipes.getValue(i));
				myCraftRecipes[recipeName] = new ni.game.logic.craft.CraftRecipe(recipeName);
			}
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

		/// <summary>The descriptor of the object's variant for the sequence and the object name (when given): "name#sequence$objName"; or null.</summary>
		public GameObjectDescriptor getGameObjectDescriptor(Str objectName, Str sequence, Str objName)
		{
			string variant = objectName + "#" + sequence + (Str.isNullOrEmpty(objName) ? "" : "$" + objName);
			return getGameObjectDescriptor(Str.create(variant));
		}

		/// <summary>The descriptor the entity is bound to, or null.</summary>
		public GameObjectDescriptor getGameObjectDescriptor(Behaviours.GameEntity entity)
		{
			ActionCleanupComponent cleanup = entity.getComponent<ActionCleanupComponent>(ActionCleanupComponent.TypeId);
			return cleanup == null ? null : cleanup.myGameObjectDescriptor;
		}

		/// <summary>The craft recipe of the name, or null.</summary>
		public ni.game.logic.craft.CraftRecipe getCraftRecipeByName(Str recipeName)
		{
			ni.game.logic.craft.CraftRecipe recipe;
			return myCraftRecipes.TryGetValue(recipeName, out recipe) ? recipe : null;
		}

		/// <summary>Has the fabric make the role's entities (the work queue asks for its counted workers so).</summary>
		public void registerRoleFabric(Str role, System.Func<GameEntity> fabric)
		{
			myRoleFabrics[role] = fabric;
		}

		/// <summary>A new entity of the role from its fabric, or null when the role has none.</summary>
		public GameEntity createEntityByRole(Str role)
		{
			System.Func<GameEntity> fabric;
			return myRoleFabrics.TryGetValue(role, out fabric) ? fabric() : null;
		}

		/// <summary>A new entity of the object, bound to its descriptor when asked.</summary>
		public GameEntity createAndBindEntity(Str objectName, bool isBound)
		{
			GameEntity entity = ni.game.based.EELevelObject.createEntityForAnimator(objectName);
			if (isBound)
				bindEntity(entity);
			return entity;
		}

		/// <summary>Binds the named feature of the entity's descriptor to it (or unbinds it).</summary>
		public static void bindFeature(GameEntity entity, Str featureName, bool isBound)
		{
			ActionCleanupComponent cleanup = entity.getComponent<ActionCleanupComponent>(ActionCleanupComponent.TypeId);
			FeatureBase feature = cleanup == null || cleanup.myGameObjectDescriptor == null ? null : cleanup.myGameObjectDescriptor.getFeature(featureName);
			if (feature == null)
				return;
			if (isBound)
				feature.bind(entity);
			else
				feature.unbind(entity);
		}

		/// <summary>Binds the entity to the descriptor, or to its object's when none is given.</summary>
		public void bindEntity(GameEntity entity, GameObjectDescriptor descriptor)
		{
			if (descriptor == null)
			{
				bindEntity(entity);
				return;
			}
			bind(entity, descriptor);
		}

		/// <summary>The descriptor of the objects with the role, or null.</summary>
		public GameObjectDescriptor getDescriptor(Str role)
		{
			foreach (GameObjectDescriptor descriptor in myDescriptors.Values)
				if (descriptor.getRole() == role)
					return descriptor;
			return null;
		}

		public void registerRoleTypeHandler(Str roleType, EntityFunction handler)
		{
			myRoleTypeHandlers[roleType] = handler;
		}

		public EntityFunction getRoleTypeHandler(Str roleType)
		{
			EntityFunction handler;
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
			if (descriptor != null)
				bind(entity, descriptor);
		}

		private void bind(GameEntity entity, GameObjectDescriptor descriptor)
		{
			((ActionCleanupComponent)entity.add(ActionCleanupComponent.TypeId)).myGameObjectDescriptor = descriptor;
			((EntityRegistry)entity.add(EntityRegistry.TypeId)).setRole(descriptor.getRole());
			foreach (FeatureBase feature in descriptor.getFeatures())
				feature.bind(entity);
			GameContext.eventBus.fireEvent(new EntityBindActionEvent(entity));
			if (bindHook != null)
				bindHook(entity);
		}
	}
}
