// Stand-in for the Unity engine: the base of engine objects. A destroyed object compares equal to
// null, as in the engine.
namespace UnityEngine
{
	public class Object
	{
		private string myName;

		internal bool myDestroyed;

		public virtual string name
		{
			get { return myName; }
			set { myName = value; }
		}

		/// <summary>Destroys the object at the end of the current frame.</summary>
		public static void Destroy(Object obj)
		{
			if (obj != null)
				EngineHost.queueDestroy(obj);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (obj != null)
				obj.destroyNow();
		}

		internal virtual void destroyNow()
		{
			myDestroyed = true;
		}

		/// <summary>Keeps the object (a root) when the scenes are unloaded.</summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject gameObject = target is Component component ? component.gameObject : target as GameObject;
			if (gameObject != null)
				gameObject.scene = SceneManagement.SceneManager.persistentScene;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null) || a.myDestroyed;
			bool bNull = ReferenceEquals(b, null) || b.myDestroyed;
			if (aNull || bNull)
				return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object obj)
		{
			return obj != null;
		}

		public override bool Equals(object other)
		{
			return ReferenceEquals(this, other);
		}

		public override int GetHashCode()
		{
			return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		}

		public override string ToString()
		{
			return name + " (" + GetType().Name + ")";
		}
	}
}
