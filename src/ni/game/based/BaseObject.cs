using System;
using System.Collections.Generic;
using App.Settings;
using Behaviours;
using ni.events;
using ni.serialization;
using ni.utils;
using ni.utils.str;
using UnityEngine;

namespace ni.game.based
{
	/// <summary>
	/// A node of the game's object tree: a script on its own GameObject, whose BaseObject children
	/// are also its transform's children. It reads itself from a layout (name, position, children)
	/// and cleans up its event listeners and destroy handlers when destroyed.
	/// </summary>
	public class BaseObject : MonoBehaviour
	{
		private static Dictionary<string, Type> myTypes;

		private readonly LinkedList<BaseObject> myChildren = new LinkedList<BaseObject>();
		private readonly List<HookHandler> myDestroyHandlers = new List<HookHandler>();
		private readonly List<IListenerHolder> myListeners = new List<IListenerHolder>();
		private BaseObject myParent;
		private bool myIsDestroyed;
		private TransformDataComponent myTransformData;
		private GameEntity myEntity;

		public TransformDataComponent TransformDataComponent
		{
			get { return myTransformData ?? (myTransformData = new TransformDataComponent(transform)); }
		}

		/// <summary>
		/// Creates a T (or the given subclass of it) on a new GameObject. onCreated runs at once unless
		/// callOnCreated is false, as for objects that are loaded from a file afterwards.
		/// </summary>
		public static T createObject<T>(Type type = null, bool callOnCreated = true) where T : BaseObject
		{
			Type objectType = type ?? typeof(T);
			GameObject gameObject = new GameObject(objectType.Name);
			T result = (T)gameObject.AddComponent(objectType);
			if (callOnCreated)
				result.onCreated();
			return result;
		}

		protected virtual void onCreated()
		{
		}

		public BaseObject Parent
		{
			get { return myParent; }
			set
			{
				if (value != null)
				{
					value.addChild(this);
					return;
				}
				detach();
				transform.SetParent(null, false);
			}
		}

		private void detach()
		{
			if (myParent != null)
				myParent.myChildren.Remove(this);
			myParent = null;
		}

		public void addChild(BaseObject child)
		{
			addChild(child, child.transform.localPosition);
		}

		/// <summary>Adds the child at the position, in this object's space unless isWorldPosition is set.</summary>
		public void addChild(BaseObject child, Vector3 position, bool isWorldPosition = false)
		{
			child.detach();
			child.myParent = this;
			myChildren.AddLast(child);
			child.transform.SetParent(transform, false);
			if (isWorldPosition)
				child.transform.position = position;
			else
				child.transform.localPosition = position;
		}

		/// <summary>A copy of the children list, so callers may destroy children while walking it.</summary>
		public LinkedList<BaseObject> getChildren()
		{
			return new LinkedList<BaseObject>(myChildren);
		}

		/// <summary>The first descendant with the name that is a T, depth first; null when there is none.</summary>
		public T getChildByName<T>(string childName) where T : BaseObject
		{
			foreach (BaseObject child in myChildren)
			{
				if (child.name == childName && child is T found)
					return found;
				T deeper = child.getChildByName<T>(childName);
				if (deeper != null)
					return deeper;
			}
			return null;
		}

		/// <summary>The object's entity in the game's world, made on first use and destroyed with the object.</summary>
		public GameEntity getEntity()
		{
			if (myEntity == null)
				myEntity = GameContext.engine.createEntity();
			return myEntity;
		}

		public void setActive(bool isActive)
		{
			gameObject.SetActive(isActive);
			onSetActive(isActive);
		}

		protected virtual void onSetActive(bool isActive)
		{
		}

		public bool isAlive()
		{
			return !myIsDestroyed && gameObject != null;
		}

		public T AddComponent<T>() where T : Component
		{
			return gameObject.AddComponent<T>();
		}

		public void addDestroyHandler(HookHandler handler)
		{
			myDestroyHandlers.Add(handler);
		}

		/// <summary>Listens to the event bus until this object is destroyed.</summary>
		public IListenerHolder listenEvents<T>(EventCallback<T> callback) where T : AbstractEvent
		{
			IListenerHolder holder = GameContext.eventBus.registerListener(callback);
			myListeners.Add(holder);
			return holder;
		}

		/// <summary>Runs the destroy handlers, drops the listeners and the GameObject with its children.</summary>
		public virtual void destroy()
		{
			if (myIsDestroyed)
				return;
			onDestroyed();
			UnityEngine.Object.Destroy(gameObject);
		}

		public static void destroy(UnityEngine.Object obj)
		{
			UnityEngine.Object.Destroy(obj);
		}

		private void onDestroyed()
		{
			myIsDestroyed = true;
			foreach (BaseObject child in getChildren())
				child.onDestroyed();
			foreach (HookHandler handler in myDestroyHandlers.ToArray())
				handler();
			myDestroyHandlers.Clear();
			foreach (IListenerHolder holder in myListeners)
				holder.unlisten();
			myListeners.Clear();
			if (myEntity != null)
				GameContext.engine.destroyEntity(myEntity);
			detach();
		}

		private void OnDestroy()
		{
			if (!myIsDestroyed)
				onDestroyed();
		}

		public void loadFromFile(Str path)
		{
			_unSerializeImpl(JsonSerializer.createFromTextFile(path, true), true);
		}

		public void loadFromDirectFile(Str filePath)
		{
			_unSerializeImpl(JsonSerializer.createFromDirectFile(filePath.String), true);
		}

		/// <summary>
		/// Reads name, position (x, y, z), scale, "active" and the "children" (each created by its
		/// "type" and read the same way); then, when asked, onCreated runs with the children in place.
		/// </summary>
		protected virtual void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate)
		{
			string objectName = serializer.getString("name", null);
			if (objectName != null)
				name = objectName;
			transform.localPosition = new Vector3(serializer.getFloat("x", transform.localPosition.x), serializer.getFloat("y", transform.localPosition.y), serializer.getFloat("z", transform.localPosition.z));
			transform.localScale = new Vector3(serializer.getFloat("scaleX", transform.localScale.x), serializer.getFloat("scaleY", transform.localScale.y), 1f);
			JsonSerializer.Array children = serializer.getArray("children");
			if (children != null)
			{
				for (int i = 0; i < children.size(); i++)
				{
					JsonSerializer item = children.getItem(i);
					BaseObject child = createObject<BaseObject>(findType(item.getString("type", "BaseObject")), false);
					addChild(child, Vector3.zero);
					child._unSerializeImpl(item, true);
				}
			}
			if (!serializer.getBool("active", true))
				setActive(false);
			if (callOnCreate)
				onCreated();
		}

		private static Type findType(string typeName)
		{
			if (myTypes == null)
			{
				myTypes = new Dictionary<string, Type>();
				foreach (Type type in typeof(BaseObject).Assembly.GetTypes())
					if (typeof(BaseObject).IsAssignableFrom(type) && !type.IsAbstract && !type.IsGenericType)
						myTypes[type.Name] = type;
			}
			Type result;
			if (!myTypes.TryGetValue(typeName, out result))
				throw new ArgumentException("unknown object type in layout: " + typeName);
			return result;
		}
	}
}
