using ni.events;
using ni.utils.str;

namespace ni.game.gameresources.events
{
	/// <summary>
	/// Sent when an amount of a resource has been produced.
	/// </summary>
	public class ResourceProducedEvent : AbstractEvent
	{
		public readonly Str RESOURCE_NAME;
		public readonly float AMOUNT;

		public ResourceProducedEvent(Str resourceName, float amount)
		{
			RESOURCE_NAME = resourceName;
			AMOUNT = amount;
		}
	}
}
