using ni.utils.str;
using UnityEngine;

namespace ni.game.spots
{
	/// <summary>
	/// A named point of an object, such as where workers stand to work on it ("interaction") or the
	/// spot it blocks ("blocker"), relative to the object's position.
	/// </summary>
	public class Dot
	{
		public int myId;
		public Str myData;
		public Vector3 myPosition;

		public Dot(int id, Str data, Vector3 position)
		{
			myId = id;
			myData = data;
			myPosition = position;
		}

		public Dot clone()
		{
			return new Dot(myId, myData, myPosition);
		}
	}
}
