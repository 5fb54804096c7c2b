using ni.game.based;
using ni.serialization;
using UnityEngine;

namespace ni.game.based.ui
{
	/// <summary>
	/// A clickable object: a mouse click on its collider ("width" by "height" units in a layout)
	/// presses it and calls its listeners.
	/// </summary>
	public class NIButtonBase : BaseObject
	{
		public delegate void onButtonPressed(NIButtonBase button);

		private event onButtonPressed myListeners;

		public void addListener(onButtonPressed listener)
		{
			myListeners += listener;
		}

		public void removeListener(onButtonPressed listener)
		{
			myListeners -= listener;
		}

		public void press()
		{
			if (myListeners != null)
				myListeners(this);
		}

		private void OnMouseUpAsButton()
		{
			press();
		}

		protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate)
		{
			BoxCollider box = GetComponent<BoxCollider>() ?? AddComponent<BoxCollider>();
			box.size = new Vector3(serializer.getFloat("width", 2f), serializer.getFloat("height", 1f), 1f);
			base._unSerializeImpl(serializer, callOnCreate);
		}
	}
}
