using App.Settings;
using Behaviours;
using ni.game.based.messages;

namespace ni.game.based
{
	/// <summary>
	/// The entity under the mouse, and the one it last left (set by the level's objects as the mouse
	/// comes and goes); update tells of each change with EntityHoverEnterEvent and
	/// EntityHoverLeaveEvent.
	/// </summary>
	public static class HoverState
	{
		public static GameEntity currentHitEntity;
		public static GameEntity lastHitEntity;
		private static GameEntity myHovered;

		public static void update()
		{
			if (myHovered != null && !myHovered.isAlive())
				myHovered = null;
			if (lastHitEntity != null)
			{
				if (lastHitEntity == myHovered)
				{
					myHovered = null;
					GameContext.eventBus.fireEvent(new EntityHoverLeaveEvent(lastHitEntity));
				}
				if (currentHitEntity == lastHitEntity)
					currentHitEntity = null;
				lastHitEntity = null;
			}
			if (currentHitEntity != null && !currentHitEntity.isAlive())
				currentHitEntity = null;
			if (currentHitEntity == null || currentHitEntity == myHovered)
				return;
			if (myHovered != null)
				GameContext.eventBus.fireEvent(new EntityHoverLeaveEvent(myHovered));
			myHovered = currentHitEntity;
			GameContext.eventBus.fireEvent(new EntityHoverEnterEvent(myHovered));
		}
	}
}
