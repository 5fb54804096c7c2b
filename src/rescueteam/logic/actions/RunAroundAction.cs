using ni.game.logic.actions;

namespace rescueteam.logic.actions
{
	public class RunAroundAction : ActionBase
	{
	}
}
