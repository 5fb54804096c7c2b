using App.Settings;
using ni.game.based;
using ni.game.gameresources.events;
using ni.serialization;
using UnityEngine;

namespace ni.game.based.ui
{
	/// <summary>
	/// A clickable object: a mouse click on its collider ("width" by "height" units in a layout)
	/// presses it and calls its listeners; a layout's "action" is sent as an ActionEvent on each press.
	/// A disabled button takes no clicks.
	/// </summary>
	public class NIButtonBase : BaseObject
	{
		public delegate void onButtonPressed(NIButtonBase button);

		private event onButtonPressed myListeners;
		private string myAction;

		public void addListener(onButtonPressed listener)
		{
			myListeners += listener;
		}

		public void removeListener(onButtonPressed listener)
		{
			myListeners -= listener;
		}

		public void removeAllListeners()
		{
			myListeners = null;
		}

		public void press()
		{
			if (myListeners != null)
				myListeners(this);
			if (myAction != null)
				GameContext.eventBus.fireEvent(new ActionEvent(myAction, null));
		}

		protected override void OnMouseUpAsButton()
		{
			base.OnMouseUpAsButton();
			press();
		}

		protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate)
		{
			BoxCollider box = GetComponent<BoxCollider>() ?? AddComponent<BoxCollider>();
			box.size = new Vector3(serializer.getFloat("width", 2f), serializer.getFloat("height", 1f), 1f);
			myAction = serializer.getString("action", null);
			base._unSerializeImpl(serializer, callOnCreate);
		}
	}
}
