using ni.utils.str;
using UnityEngine;

namespace ni.game.spots
{
	/// <summary>
	/// A named point of an object, such as where workers stand to work on it ("interaction") or the
	/// spot it blocks ("blocker"), relative to the object's position. A dot added in the level editor
	/// is the level's own (local) and is saved with the level.
	/// </summary>
	public class Dot
	{
		public int myId;
		public Str myData;
		public Vector3 myPosition;
		/// <summary>The direction (degrees) objects made at the dot face.</summary>
		public float myAngle;
		public bool myIsLocalDot;
		public bool myIsLockMovingInEditor;
		public bool myIsVisibleInEditor = true;
		/// <summary>The name of the object the dot belongs to.</summary>
		public Str myOwner;

		/// <summary>A new dot of the level editor: no data yet, at the object's position.</summary>
		public Dot() : this(0, Str.Empty, Vector3.zero)
		{
		}

		public Dot(int id, Str data, Vector3 position)
		{
			myId = id;
			myData = data;
			myPosition = position;
		}

		public Dot clone()
		{
			return (Dot)MemberwiseClone();
		}
	}
}
