using App.Settings;
using ni.events;

namespace ni.game.logic
{
	/// <summary>
	/// A task of the level ("levelTask.name" triggers, the name given to init): complete once its trigger has fired.
	/// </summary>
	public class Task
	{
		private bool myIsComplete;
		private IListenerHolder myListener;

		public void init(string name, Trigger trigger)
		{
			myListener = GameContext.eventBus.registerListener<TriggerCompletedEvent>(evt =>
			{
				if (evt.TRIGGER_ACTION != trigger.getAction())
					return;
				myIsComplete = true;
				myListener.unlisten();
			});
		}

		public bool isComplete()
		{
			return myIsComplete;
		}
	}
}
