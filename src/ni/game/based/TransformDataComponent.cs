using UnityEngine;

namespace ni.game.based
{
	/// <summary>
	/// The placement data of an object's display: its position in the parent's space.
	/// </summary>
	public class TransformDataComponent
	{
		private readonly Transform myTransform;

		/// <summary>Whether the object turns about its pivot with its parent's rotation.</summary>
		public bool pivotable = true;

		public TransformDataComponent(Transform transform)
		{
			myTransform = transform;
		}

		public void setPosition(Vector3 position)
		{
			myTransform.localPosition = position;
		}

		public float positionZ
		{
			get { return myTransform.localPosition.z; }
			set
			{
				Vector3 position = myTransform.localPosition;
				myTransform.localPosition = new Vector3(position.x, position.y, value);
			}
		}
	}
}
