// Stand-in for the Unity engine: position, rotation and scale of a game object in its parent's space.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		private Transform myParent;
		private readonly List<Transform> myChildren = new List<Transform>();

		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return myParent; }
			set { SetParent(value, true); }
		}

		public int childCount
		{
			get { return myChildren.Count; }
		}

		public Transform GetChild(int index)
		{
			return myChildren[index];
		}

		public int GetSiblingIndex()
		{
			return myParent == null ? EngineHost.roots.IndexOf(gameObject) : myParent.myChildren.IndexOf(this);
		}

		public void SetSiblingIndex(int index)
		{
			List<Transform> siblings = myParent == null ? null : myParent.myChildren;
			if (siblings == null)
				return;
			siblings.Remove(this);
			siblings.Insert(System.Math.Max(0, System.Math.Min(index, siblings.Count)), this);
		}

		public void SetParent(Transform newParent)
		{
			SetParent(newParent, true);
		}

		/// <summary>Moves this under the new parent (null: to the root); with worldPositionStays the world placement is kept.</summary>
		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			if (ReferenceEquals(newParent, myParent))
				return;
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			Vector3 worldScale = lossyScale;
			bool wasActive = gameObject.activeInHierarchy;
			if (myParent != null)
				myParent.myChildren.Remove(this);
			else
				EngineHost.removeRoot(gameObject);
			myParent = newParent;
			if (myParent != null)
				myParent.myChildren.Add(this);
			else if (!myDestroyed)
				EngineHost.addRoot(gameObject);
			if (worldPositionStays)
			{
				position = worldPosition;
				rotation = worldRotation;
				Vector3 parentScale = myParent == null ? Vector3.one : myParent.lossyScale;
				localScale = new Vector3(divide(worldScale.x, parentScale.x), divide(worldScale.y, parentScale.y), divide(worldScale.z, parentScale.z));
			}
			bool isActive = gameObject.activeInHierarchy;
			if (wasActive != isActive)
				activeChanged(isActive);
		}

		private static float divide(float a, float b)
		{
			return b == 0f ? a : a / b;
		}

		/// <summary>Sends OnEnable/OnDisable (and Awake on first activation) down the tree.</summary>
		internal void activeChanged(bool active)
		{
			foreach (Component component in gameObject.components.ToArray())
			{
				if (component is MonoBehaviour behaviour)
				{
					if (active)
						behaviour.awake();
					else if (behaviour.enabled)
						behaviour.sendMessage("OnDisable");
				}
			}
			foreach (Transform child in myChildren.ToArray())
				if (child.gameObject.activeSelf)
					child.activeChanged(active);
		}

		/// <summary>A direct child by name, or a path of names separated by '/'.</summary>
		public Transform Find(string name)
		{
			Transform current = this;
			foreach (string part in name.Split('/'))
			{
				Transform next = null;
				foreach (Transform child in current.myChildren)
				{
					if (child.name == part)
					{
						next = child;
						break;
					}
				}
				if (next == null)
					return null;
				current = next;
			}
			return current;
		}

		public Vector3 lossyScale
		{
			get { return myParent == null ? localScale : Vector3.Scale(myParent.lossyScale, localScale); }
		}

		public Vector3 position
		{
			get { return myParent == null ? localPosition : myParent.TransformPoint(localPosition); }
			set { localPosition = myParent == null ? value : myParent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return myParent == null ? localRotation : myParent.rotation * localRotation; }
			set { localRotation = myParent == null ? value : Quaternion.Inverse(myParent.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 localEulerAngles
		{
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		public Vector3 TransformPoint(Vector3 point)
		{
			return position + rotation * Vector3.Scale(lossyScale, point);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 local = Quaternion.Inverse(rotation) * (point - position);
			Vector3 scale = lossyScale;
			return new Vector3(divide(local.x, scale.x), divide(local.y, scale.y), divide(local.z, scale.z));
		}

		public void Translate(Vector3 translation)
		{
			localPosition += translation;
		}
	}
}
