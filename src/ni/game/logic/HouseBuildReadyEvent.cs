using Behaviours;
using ni.events;

namespace ni.game.logic
{
	/// <summary>
	/// Sent when a building has been built.
	/// </summary>
	public class HouseBuildReadyEvent : AbstractEvent
	{
		public readonly GameEntity entity;

		public HouseBuildReadyEvent(GameEntity entity)
		{
			this.entity = entity;
		}
	}
}
