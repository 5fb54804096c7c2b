using System.Collections.Generic;
using a;
using Behaviours;
using ni.utils.str;
using Synchronization;

namespace LevelEditing
{
	/// <summary>
	/// An entity's role and labels; the registry lists the living animated entities by role and by
	/// label.
	/// </summary>
	public class EntityRegistry : ComponentKey
	{
		public static readonly int TypeId = ComponentTypeKey.forType(typeof(EntityRegistry)).getId();

		private static readonly List<GameEntity> myEntities = new List<GameEntity>();

		private Str myRole;
		private readonly List<Str> myLabels = new List<Str>();

		/// <summary>Lists an animated entity, under its object name too.</summary>
		public static void initAnimator(GameEntity entity)
		{
			if (!myEntities.Contains(entity))
				myEntities.Add(entity);
			InteractionComponent interaction = entity.getComponent<InteractionComponent>(InteractionComponent.TypeId);
			if (interaction != null && !Str.isNullOrEmpty(interaction.getName()))
				InteractionComponent.registerNamed(interaction.getName(), entity);
			EntityRegistry registry = entity.getComponent<EntityRegistry>(TypeId);
			if (registry != null && interaction != null)
			{
				ni.animation.mesh.AnimationTimings config = e.TransformDataComponent2.getConfigInfo(interaction.getName());
				registry.myWidth = config.width;
				registry.myHeight = config.height;
			}
		}

		private float myWidth = 1f;
		private float myHeight = 1f;

		/// <summary>Runs when the entity's size changes (set by who shows something sized after it).</summary>
		public ActionCallback onSizeChanged;

		/// <summary>The width of the entity's object (its animator's data).</summary>
		public float getWidth()
		{
			return myWidth;
		}

		/// <summary>The height of the entity's object (its animator's data).</summary>
		public float getHeight()
		{
			return myHeight;
		}

		public static void removeAll()
		{
			myEntities.Clear();
		}

		public static void unregister(GameEntity entity)
		{
			myEntities.Remove(entity);
		}

		public void setRole(Str role)
		{
			myRole = role;
		}

		public Str getRole()
		{
			return myRole;
		}

		/// <summary>Every role the entity plays: its role, then its labels.</summary>
		public List<Str> roles
		{
			get
			{
				List<Str> all = new List<Str>(myLabels);
				if (myRole != null)
					all.Insert(0, myRole);
				return all;
			}
		}

		/// <summary>Whether the entity carries the label.</summary>
		public static bool hasLabel(GameEntity entity, Str label)
		{
			return registryOf(entity).myLabels.Contains(label);
		}

		public void addLabel(Str label)
		{
			if (!myLabels.Contains(label))
				myLabels.Add(label);
		}

		public void rmLabel(Str label)
		{
			myLabels.Remove(label);
		}

		public static List<GameEntity> getEntitiesWithRole(Str role)
		{
			return myEntities.FindAll(entity => entity.isAlive() && registryOf(entity).myRole == role);
		}

		/// <summary>The living entities of the object name.</summary>
		public static List<GameEntity> getEntitiesWithName(Str name)
		{
			return myEntities.FindAll(entity => entity.isAlive() && entity.getComponent<InteractionComponent>(InteractionComponent.TypeId).getName() == name);
		}

		/// <summary>The first living entity of the object name, or null.</summary>
		public static GameEntity findByName(Str name)
		{
			List<GameEntity> entities = getEntitiesWithName(name);
			return entities.Count > 0 ? entities[0] : null;
		}

		public static List<GameEntity> entitiesForLabel(Str label)
		{
			return myEntities.FindAll(entity => entity.isAlive() && registryOf(entity).myLabels.Contains(label));
		}

		private static EntityRegistry registryOf(GameEntity entity)
		{
			return entity.getComponent<EntityRegistry>(TypeId) ?? new EntityRegistry();
		}

		public override void Reset()
		{
			myRole = null;
			myLabels.Clear();
			myWidth = myHeight = 1f;
			onSizeChanged = null;
		}
	}
}
