using a;
using ni.events;

namespace ni.game.units
{
	/// <summary>
	/// Sent when a character is sent back to its base (the target).
	/// </summary>
	public class SendCharacterToBaseEvent : AbstractEvent
	{
		public readonly Entity myEntity;
		public readonly Entity myTarget;

		public SendCharacterToBaseEvent(Entity entity, Entity target)
		{
			myEntity = entity;
			myTarget = target;
		}
	}
}
