using App.Settings;
using ni.events;

namespace ni.core
{
	/// <summary>
	/// Sent when another profile becomes the current one.
	/// </summary>
	public class ProfileChangedEvent : AbstractEvent
	{
		public static IListenerHolder listen(EventCallback<ProfileChangedEvent> callback)
		{
			return GameContext.eventBus.registerListener(callback);
		}
	}
}
