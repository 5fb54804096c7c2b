using ni.utils.str;
using UnityEngine;

namespace ni.game.based
{
	/// <summary>
	/// An object showing an instance of a prefab resource.
	/// </summary>
	public class PrefabObject : BaseObject
	{
		private GameObject myInstance;

		/// <summary>Makes an instance of the prefab at the path and holds it; a missing prefab throws.</summary>
		public void setFromResource(Str path)
		{
			if (myInstance != null)
				Object.Destroy(myInstance);
			myInstance = Resources.Load<GameObject>(path.String);
			if (myInstance == null)
				throw new System.IO.FileNotFoundException("prefab not found: " + path);
			myInstance.transform.SetParent(transform, false);
		}

		public GameObject getPrefabInstance()
		{
			return myInstance;
		}
	}
}
