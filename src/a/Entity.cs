using System;
using System.Collections.Generic;
using Behaviours;

namespace a
{
	/// <summary>
	/// An entity: its components, one per type, reached by the type's id.
	/// </summary>
	public class Entity
	{
		private readonly SortedDictionary<int, ComponentKey> myComponents = new SortedDictionary<int, ComponentKey>();
		internal bool myIsAlive = true;

		/// <summary>The component with the type id, or null.</summary>
		public T getComponent<T>(int typeId) where T : ComponentKey
		{
			ComponentKey component;
			myComponents.TryGetValue(typeId, out component);
			return component as T;
		}

		/// <summary>Adds the component and gives it (the same as add).</summary>
		public T getPart<T>(ComponentKey component) where T : ComponentKey
		{
			return (T)add(component);
		}

		/// <summary>The value under the key in the entity's work state, or null.</summary>
		public object getObjectFromBlackboard(ni.utils.str.Str key)
		{
			LevelEditing.WorkState state = getComponent<LevelEditing.WorkState>(LevelEditing.WorkState.TypeId);
			return state == null ? null : state.values.get(key);
		}

		/// <summary>Keeps the value under the key in the entity's work state.</summary>
		public void setBlackboardValue(ni.utils.str.Str key, object value)
		{
			((LevelEditing.WorkState)add(LevelEditing.WorkState.TypeId)).values.set(key, value);
		}

		/// <summary>Adds a new component of the type with the id (or keeps the one there) and gives it.</summary>
		public ComponentKey add(int typeId)
		{
			ComponentKey component;
			if (!myComponents.TryGetValue(typeId, out component))
			{
				component = (ComponentKey)Activator.CreateInstance(ComponentTypeKey.typeOf(typeId));
				myComponents.Add(typeId, component);
			}
			return component;
		}

		public T add<T>(T component) where T : ComponentKey
		{
			myComponents[ComponentTypeKey.forType(component.GetType()).getId()] = component;
			return component;
		}

		public void del(Type componentType)
		{
			myComponents.Remove(ComponentTypeKey.forType(componentType).getId());
		}

		public IEnumerable<ComponentKey> getComponents()
		{
			return myComponents.Values;
		}

		/// <summary>Returns every component to its defaults, when the entity is destroyed.</summary>
		internal void resetComponents()
		{
			foreach (ComponentKey component in myComponents.Values)
				component.Reset();
		}

		/// <summary>The tween under the name in the entity's tween component, or null.</summary>
		public App.Settings.Tween getTweenFromTweenComponent(ni.utils.str.Str name)
		{
			e.TweenComponent tweens = getComponent<e.TweenComponent>(e.TweenComponent.TypeId);
			return tweens == null ? null : tweens.getTween(name);
		}

		/// <summary>Keeps the tween under the name in the entity's tween component, playing it when asked.</summary>
		public void addTweenToTweenComponent(ni.utils.str.Str name, App.Settings.Tween tween, bool play)
		{
			e.TweenComponent tweens = getComponent<e.TweenComponent>(e.TweenComponent.TypeId);
			if (tweens == null)
				return;
			tweens.addTween(name, tween);
			if (play)
				tween.play();
		}

		public void destroyTweenFromTweenComponent(ni.utils.str.Str name)
		{
			e.TweenComponent tweens = getComponent<e.TweenComponent>(e.TweenComponent.TypeId);
			if (tweens != null)
				tweens.destroyTween(name);
		}

		public bool isAlive()
		{
			return myIsAlive;
		}

		public Entity asEntity()
		{
			return this;
		}

		/// <summary>The entity as the game's entity.</summary>
		public GameEntity getEntity()
		{
			return (GameEntity)this;
		}
	}
}
