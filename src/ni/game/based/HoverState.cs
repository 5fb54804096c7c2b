using Behaviours;

namespace ni.game.based
{
	/// <summary>
	/// The entity under the mouse, and the one it last left.
	/// </summary>
	public static class HoverState
	{
		public static GameEntity currentHitEntity;
		public static GameEntity lastHitEntity;
	}
}
