// Stand-in for the Unity engine: a part attached to a game object.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Links a part to its game object and passes lookups on to that object; destroying a Transform
	/// here destroys its whole game object, where Unity refuses and logs an error.
	/// </summary>
	public class Component : Object
	{
		internal GameObject myGameObject;

		public GameObject gameObject
		{
			get { return myGameObject; }
		}

		public Transform transform
		{
			get { return myGameObject == null ? null : myGameObject.transform; }
		}

		public override string name
		{
			get { return myGameObject == null ? base.name : myGameObject.name; }
			set
			{
				if (myGameObject == null)
					base.name = value;
				else
					myGameObject.name = value;
			}
		}

		public string tag
		{
			get { return myGameObject.tag; }
			set { myGameObject.tag = value; }
		}

		public T GetComponent<T>()
		{
			return myGameObject.GetComponent<T>();
		}

		public Component GetComponent(Type type)
		{
			return myGameObject.GetComponent(type);
		}

		public T[] GetComponents<T>()
		{
			return myGameObject.GetComponents<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return myGameObject.GetComponentInChildren<T>();
		}

		/// <summary>Destroying a transform is not allowed; any other component is removed from its object.</summary>
		internal override void destroyNow()
		{
			if (myDestroyed)
				return;
			if (this is Transform)
			{
				myGameObject.destroyNow();
				return;
			}
			if (this is MonoBehaviour behaviour)
			{
				if (behaviour.enabled && myGameObject.activeInHierarchy)
					behaviour.sendMessage("OnDisable");
				if (behaviour.myAwoken)
					behaviour.sendMessage("OnDestroy");
			}
			myGameObject.detach(this);
			base.destroyNow();
		}
	}
}
