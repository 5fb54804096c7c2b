using a;
using Behaviours;
using e;
using LevelEditing;
using ni.animation.mesh;
using ni.game.logic;
using ni.game.logic.actions;
using ni.game.logic.features;
using ni.serialization;

namespace ni.game.based
{
	public static class EntityUtils
	{
		/// <summary>
		/// Writes the entity as a level object: a spot with its type, or an animated object with its
		/// name, the name it is shown under ("name.locale") and sequence; its place, whether it is a
		/// decoration, and its components' data.
		/// </summary>
		public static void serialize(GameEntity entity, JsonSerializer json)
		{
			SpotComponent spot = entity.getComponent<SpotComponent>(SpotComponent.TypeId);
			InteractionComponent interaction = entity.getComponent<InteractionComponent>(InteractionComponent.TypeId);
			if (spot != null)
			{
				json.add("type", "spot");
				json.add("t", spot.Spot.getType());
			}
			else
			{
				json.add("type", "meshAnimator");
				json.add("name", interaction.getName());
				if (!ni.utils.str.Str.isNullOrEmpty(interaction.getLocale()))
					json.add("name.locale", interaction.getLocale());
				MeshAnimatorComponent animator = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.TypeId);
				if (animator != null)
					json.add("sequenceName", animator.getMeshAnimator().getCurrentSequenceName());
			}
			TransformDataComponent2 transform = entity.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId);
			json.add("x", transform.x);
			json.add("y", transform.y);
			if (interaction != null && interaction.isDecor)
				json.add("isDecor", true);
			foreach (ComponentKey component in entity.getComponents())
				component.serialize(json);
		}

		/// <summary>Reads the level object's data into the entity's components.</summary>
		public static void unSerialize(GameEntity entity, JsonSerializer json)
		{
			InteractionComponent interaction = entity.getComponent<InteractionComponent>(InteractionComponent.TypeId);
			if (interaction != null)
				interaction.isDecor = json.getBool("isDecor", false);
			foreach (ComponentKey component in entity.getComponents())
				component.unSerialize(json);
		}

		/// <summary>A new entity made from the entity's data as a level object (not yet in a layer).</summary>
		public static GameEntity cloneEntity(GameEntity source)
		{
			JsonSerializer json = new JsonSerializer();
			serialize(source, json);
			return (GameEntity)EELevelObject.createEntity(json);
		}

		public static bool isEntityValid(Entity entity)
		{
			return entity != null && entity.isAlive();
		}

		/// <summary>Shows or hides the entity's object and says so with EntityShowHideEvent.</summary>
		public static void showEntity(bool isShown, GameEntity entity)
		{
			entity.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId).getBaseObject().setActive(isShown);
			App.Settings.GameContext.eventBus.fireEvent(new EntityShowHideEvent(entity, isShown));
		}

		/// <summary>
		/// Turns the entity to face the point: of its animator's camera angles, spread evenly around
		/// the circle from the right, the one nearest the point's direction.
		/// </summary>
		public static void rotateEntityToPoint(Entity entity, UnityEngine.Vector3 point)
		{
			MeshAnimatorComponent animator = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.TypeId);
			if (animator == null)
				return;
			UnityEngine.Vector2 direction = (UnityEngine.Vector2)point - entity.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId).getPosition();
			int count = animator.getMeshAnimator().getCamerasCount();
			float angle = UnityEngine.Mathf.Atan2(direction.y, direction.x) * UnityEngine.Mathf.Rad2Deg;
			setCamera(entity, ((int)System.Math.Round(angle / (360f / count)) % count + count) % count);
		}

		/// <summary>Shows the entity from its animator's camera angle of the index.</summary>
		public static void setCamera(Entity entity, int index)
		{
			MeshAnimatorComponent animator = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.TypeId);
			if (animator == null)
				return;
			animator.getMeshAnimator().setCameraIndex(index);
			CameraComponent camera = entity.getComponent<CameraComponent>(CameraComponent.TypeId);
			if (camera != null)
				camera.setCameraIndex(index, animator.getMeshAnimator().getCamerasCount());
		}

		private static readonly ni.utils.str.Str str_underConstruction = ni.utils.str.Str.create("underConstruction");

		/// <summary>Keeps the value under the key in the entity's work state.</summary>
		public static void setBlackboardValue(Entity entity, ni.utils.str.Str key, object value)
		{
			entity.setBlackboardValue(key, value);
		}

		public static void removeBlackboardEntry(Entity entity, ni.utils.str.Str key)
		{
			WorkState state = entity.getComponent<WorkState>(WorkState.TypeId);
			if (state != null)
				state.values.remove(key);
		}

		/// <summary>Whether workers are building (working on) the entity.</summary>
		public static bool isUnderConstruction(Entity entity)
		{
			return entity.getObjectFromBlackboard(str_underConstruction) != null;
		}

		public static void setUnderConstruction(Entity entity, bool isUnderConstruction)
		{
			if (isUnderConstruction)
				entity.setBlackboardValue(str_underConstruction, true);
			else
				removeBlackboardEntry(entity, str_underConstruction);
		}

		/// <summary>Whether the entity's click features are off.</summary>
		public static bool isClickActionsDisabled(Entity entity)
		{
			return entity.getObjectFromBlackboard(SystemStrings.str_clickActionsDisabled) != null;
		}

		public static void disableClickActions(Entity entity)
		{
			entity.setBlackboardValue(SystemStrings.str_clickActionsDisabled, true);
		}

		public static void enableClickActions(Entity entity)
		{
			removeBlackboardEntry(entity, SystemStrings.str_clickActionsDisabled);
		}

		/// <summary>The name of the entity's animator (its object's name).</summary>
		public static ni.utils.str.Str getMeshAnimatorName(Entity entity)
		{
			InteractionComponent interaction = entity.getComponent<InteractionComponent>(InteractionComponent.TypeId);
			return interaction == null ? ni.utils.str.Str.Empty : interaction.getName();
		}

		/// <summary>The name the entity is shown under (a string key), or empty.</summary>
		public static string getLocalizedName(Entity entity)
		{
			InteractionComponent interaction = entity.getComponent<InteractionComponent>(InteractionComponent.TypeId);
			return interaction == null || interaction.getLocale() == null ? "" : interaction.getLocale().String;
		}

		public static App.Settings.Tween getTweenFromTweenComponent(Entity entity, ni.utils.str.Str name)
		{
			return entity.getTweenFromTweenComponent(name);
		}

		public static void addTweenToTweenComponent(Entity entity, ni.utils.str.Str name, App.Settings.Tween tween, bool play)
		{
			entity.addTweenToTweenComponent(name, tween, play);
		}

		/// <summary>The value under the key in the entity's work state, or null.</summary>
		public static object getObjectFromBlackboard(Entity entity, ni.utils.str.Str key)
		{
			return entity.getObjectFromBlackboard(key);
		}

		/// <summary>The descriptor of the entity's object, or null.</summary>
		public static GameObjectDescriptor getGameObjectDescriptor(Entity entity)
		{
			ActionCleanupComponent cleanup = entity.getComponent<ActionCleanupComponent>(ActionCleanupComponent.TypeId);
			return cleanup == null ? null : cleanup.myGameObjectDescriptor;
		}

		/// <summary>The entity's role, or null when it has none.</summary>
		public static ni.utils.str.Str getRole(Entity entity)
		{
			EntityRegistry registry = entity.getComponent<EntityRegistry>(EntityRegistry.TypeId);
			return registry == null ? null : registry.getRole();
		}

		/// <summary>The actor work feature of the entity's object, or null.</summary>
		public static ActorWorkFeature getActorWorkFeature(Entity entity)
		{
			ActionCleanupComponent cleanup = entity.getComponent<ActionCleanupComponent>(ActionCleanupComponent.TypeId);
			return cleanup == null ? null : cleanup.myGameObjectDescriptor.getFeature(SystemStrings.str_actorWork) as ActorWorkFeature;
		}
	}
}
