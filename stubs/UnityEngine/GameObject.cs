// Stand-in for the Unity engine: a game object with its transform and components.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	/// <summary>
	/// Keeps a transform, its components and an active flag, and registers the object as a root as
	/// soon as it is built. activeInHierarchy is false once the object is destroyed or any ancestor
	/// is inactive. Unlike Unity, Find compares whole names only and does not follow '/' paths.
	/// GetComponentInChildren also searches inactive children, which Unity skips by default.
	/// </summary>
	public sealed class GameObject : Object
	{
		private readonly List<Component> myComponents = new List<Component>();
		private readonly Transform myTransform;
		private bool myActiveSelf = true;

		public int layer;
		public string tag = "Untagged";
		public Scene scene;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			scene = SceneManager.GetActiveScene();
			myTransform = new Transform();
			attach(myTransform);
			EngineHost.addRoot(this);
		}

		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type type in components)
				AddComponent(type);
		}

		public Transform transform
		{
			get { return myTransform; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return myActiveSelf; }
		}

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = myTransform; t != null; t = t.parent)
					if (!t.gameObject.myActiveSelf)
						return false;
				return !myDestroyed;
			}
		}

		public void SetActive(bool value)
		{
			if (myActiveSelf == value)
				return;
			bool before = activeInHierarchy;
			myActiveSelf = value;
			if (before != activeInHierarchy)
				myTransform.activeChanged(!before);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			Component component = (Component)Activator.CreateInstance(type, true);
			attach(component);
			if (activeInHierarchy && component is MonoBehaviour behaviour)
				behaviour.awake();
			return component;
		}

		private void attach(Component component)
		{
			component.myGameObject = this;
			myComponents.Add(component);
		}

		internal void detach(Component component)
		{
			myComponents.Remove(component);
		}

		internal List<Component> components
		{
			get { return myComponents; }
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component component in myComponents)
				if (type.IsInstanceOfType(component) && !component.myDestroyed)
					return component;
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> result = new List<T>();
			foreach (Component component in myComponents)
				if (component is T item && !component.myDestroyed)
					result.Add(item);
			return result.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			T own = GetComponent<T>();
			if (own != null)
				return own;
			for (int i = 0; i < myTransform.childCount; i++)
			{
				T found = myTransform.GetChild(i).gameObject.GetComponentInChildren<T>();
				if (found != null)
					return found;
			}
			return default(T);
		}

		/// <summary>The first active object with the name, in tree order; null when there is none.</summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject root in EngineHost.roots)
			{
				GameObject found = root.findActive(name);
				if (found != null)
					return found;
			}
			return null;
		}

		private GameObject findActive(string name)
		{
			if (!myActiveSelf || myDestroyed)
				return null;
			if (this.name == name)
				return this;
			for (int i = 0; i < myTransform.childCount; i++)
			{
				GameObject found = myTransform.GetChild(i).gameObject.findActive(name);
				if (found != null)
					return found;
			}
			return null;
		}

		internal override void destroyNow()
		{
			if (myDestroyed)
				return;
			for (int i = myTransform.childCount - 1; i >= 0; i--)
				myTransform.GetChild(i).gameObject.destroyNow();
			bool wasActive = activeInHierarchy;
			foreach (Component component in myComponents.ToArray())
			{
				if (component is MonoBehaviour behaviour)
				{
					if (wasActive && behaviour.enabled)
						behaviour.sendMessage("OnDisable");
					if (behaviour.myAwoken)
						behaviour.sendMessage("OnDestroy");
				}
				component.myDestroyed = true;
			}
			myTransform.SetParent(null, false);
			EngineHost.removeRoot(this);
			base.destroyNow();
		}
	}
}
