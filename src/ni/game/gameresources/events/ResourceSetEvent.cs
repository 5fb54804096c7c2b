using ni.events;
using ni.utils.str;

namespace ni.game.gameresources.events
{
	/// <summary>
	/// Sets a resource to an amount, as a level's start values do.
	/// </summary>
	public class ResourceSetEvent : AbstractEvent
	{
		public readonly Str RESOURCE_NAME;
		public readonly float VALUE;

		public ResourceSetEvent(Str resourceName, float value)
		{
			RESOURCE_NAME = resourceName;
			VALUE = value;
		}
	}
}
