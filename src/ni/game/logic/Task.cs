using System;
using System.Collections.Generic;
using App.Settings;
using ni.events;

namespace ni.game.logic
{
	/// <summary>
	/// A task of the level ("levelTask.name" triggers, the name given to init): complete once its
	/// trigger has fired; its state-change delegates hear that.
	/// </summary>
	public class Task
	{
		private bool myIsComplete;
		private string myName;
		private IListenerHolder myListener;
		private readonly List<Action<bool>> myOnChangeState = new List<Action<bool>>();

		public void init(string name, Trigger trigger)
		{
			myName = name;
			myListener = GameContext.eventBus.registerListener<TriggerCompletedEvent>(evt =>
			{
				if (evt.TRIGGER_ACTION != trigger.getAction())
					return;
				myIsComplete = true;
				myListener.unlisten();
				foreach (Action<bool> onChangeState in myOnChangeState.ToArray())
					onChangeState(true);
			});
		}

		public string getTaskName()
		{
			return myName;
		}

		public bool isComplete()
		{
			return myIsComplete;
		}

		/// <summary>Called with the new state (true: complete) when it changes.</summary>
		public void addOnChangeStateDelegate(Action<bool> onChangeState)
		{
			myOnChangeState.Add(onChangeState);
		}
	}
}
