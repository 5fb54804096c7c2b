using System.Collections.Generic;
using a;
using Behaviours;
using ni.animation.mesh;
using ni.utils.str;
using e;

namespace LevelEditing
{
	/// <summary>
	/// Who an entity is: its object name and localized name. Entities are also listed by name.
	/// </summary>
	public class InteractionComponent : ComponentKey
	{
		public static readonly int TypeId = ComponentTypeKey.forType(typeof(InteractionComponent)).getId();
		private static readonly Dictionary<Str, List<GameEntity>> myNamed = new Dictionary<Str, List<GameEntity>>();

		private Str myName;
		private Str myLocale;
		private bool myIsFromCustomLayer;

		/// <summary>A decoration: shown, but never bound to its object's features.</summary>
		public bool isDecor;

		private bool myEventsEnabled = true;

		/// <summary>Makes the entity a decoration, or not (sets isDecor).</summary>
		public void setDecor(bool isDecor)
		{
			this.isDecor = isDecor;
		}

		/// <summary>
		/// The name that tells this object's descriptor from others of its animator and sequence
		/// ("animator#sequence$name"); empty: the object has none.
		/// </summary>
		public Str getDescriptorName()
		{
			return Str.Empty;
		}

		/// <summary>The role its object's descriptor gives, or null for an object without one.</summary>
		public Str getRole()
		{
			ni.game.logic.GameObjectDescriptor descriptor = App.Settings.GameContext.entityManager.getGameObjectDescriptor(myName);
			return descriptor == null ? null : descriptor.getRole();
		}

		/// <summary>Announces an interaction with the object as ActionEvent "eventName:objectName".</summary>
		public void fireEvent(string eventName)
		{
			if (myEventsEnabled)
				App.Settings.GameContext.eventBus.fireEvent(new ni.game.gameresources.events.ActionEvent(eventName + ":" + myName));
		}

		/// <summary>Stops the object's interaction events, when it leaves the game.</summary>
		public void removeEvents()
		{
			myEventsEnabled = false;
		}

		public void setName(Str name)
		{
			myName = name;
		}

		public Str getName()
		{
			return myName;
		}

		/// <summary>The name the object is shown under (a string key such as "%dog%").</summary>
		public Str getLocale()
		{
			return myLocale;
		}

		public void setLocale(Str locale)
		{
			myLocale = locale;
		}

		public bool getIsFromCustomLayer()
		{
			return myIsFromCustomLayer;
		}

		/// <summary>The data of the object this entity is an instance of (its dots among them).</summary>
		public AnimationTimings getNamedInstance()
		{
			return TransformDataComponent2.getConfigInfo(myName);
		}

		public static void registerNamed(Str name, GameEntity entity)
		{
			List<GameEntity> entities;
			if (!myNamed.TryGetValue(name, out entities))
				myNamed.Add(name, entities = new List<GameEntity>());
			entities.Add(entity);
		}

		public static void unregisterNamed(Str name, GameEntity entity)
		{
			List<GameEntity> entities;
			if (myNamed.TryGetValue(name, out entities))
				entities.Remove(entity);
		}

		public override void Reset()
		{
			myName = null;
			myLocale = null;
			myIsFromCustomLayer = false;
			isDecor = false;
			myEventsEnabled = true;
		}
	}
}
