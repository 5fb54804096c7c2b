/*
 * registerListener wraps the typed callback in a Listener that casts the event back to T and files
 * it under typeof(T). fireEvent walks from the event's runtime type up its base types, stopping
 * once past AbstractEvent, and calls the listeners still listening in each list. The bus and its
 * Listeners share the one table; listen and unlisten add and remove entries in it.
 */
using System;
using System.Collections.Generic;

namespace ni.events
{
	/// <summary>
	/// Delivers events synchronously to the listeners of the event's type (and of its base types),
	/// in the order they registered. A listener may unlisten itself, or others, inside a handler.
	/// </summary>
	public class EventBus
	{
		private readonly Dictionary<Type, List<Listener>> myListeners = new Dictionary<Type, List<Listener>>();

		public IListenerHolder registerListener<T>(EventCallback<T> callback) where T : AbstractEvent
		{
			Listener listener = new Listener(this, typeof(T), evt => callback((T)evt));
			listener.listen();
			return listener;
		}

		public void fireEvent<T>(T evt) where T : AbstractEvent
		{
			for (Type type = evt.GetType(); type != null && typeof(AbstractEvent).IsAssignableFrom(type); type = type.BaseType)
			{
				List<Listener> listeners;
				if (!myListeners.TryGetValue(type, out listeners))
					continue;
				// The copy lets handlers register or unlisten without breaking this loop, and
				// isListening skips any listener removed earlier in this delivery.
				foreach (Listener listener in listeners.ToArray())
				{
					if (listener.isListening)
						listener.handler(evt);
				}
			}
		}

		private class Listener : IListenerHolder
		{
			private readonly EventBus myBus;
			private readonly Type myType;
			public readonly Action<AbstractEvent> handler;
			public bool isListening;

			public Listener(EventBus bus, Type type, Action<AbstractEvent> handler)
			{
				myBus = bus;
				myType = type;
				this.handler = handler;
			}

			public void listen()
			{
				if (isListening)
					return;
				isListening = true;
				List<Listener> listeners;
				if (!myBus.myListeners.TryGetValue(myType, out listeners))
				{
					listeners = new List<Listener>();
					myBus.myListeners.Add(myType, listeners);
				}
				listeners.Add(this);
			}

			public void unlisten()
			{
				if (!isListening)
					return;
				isListening = false;
				// An emptied list stays in the table, so fireEvent finds it empty.
				myBus.myListeners[myType].Remove(this);
			}
		}
	}
}
