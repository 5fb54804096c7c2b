using ni.game.logic.actions;

namespace rescueteam.logic.actions
{
	public class DelayProgressbarAction : ActionBase
	{
		private readonly int myDelay;

		public DelayProgressbarAction(int delay)
		{
			myDelay = delay;
		}
	}
}
