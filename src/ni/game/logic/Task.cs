using App.Settings;
using ni.events;

namespace ni.game.logic
{
	/// <summary>
	/// A task of the level ("levelTask.name" triggers): complete once its trigger has fired.
	/// </summary>
	public class Task
	{
		private string myName;
		private bool myIsComplete;
		private IListenerHolder myListener;

		public void init(string name, Trigger trigger)
		{
			myName = name;
			myListener = GameContext.eventBus.registerListener<TriggerCompletedEvent>(evt =>
			{
				if (evt.TRIGGER_ACTION != trigger.getAction())
					return;
				myIsComplete = true;
				myListener.unlisten();
			});
		}

		public string getName()
		{
			return myName;
		}

		public bool isComplete()
		{
			return myIsComplete;
		}
	}
}
