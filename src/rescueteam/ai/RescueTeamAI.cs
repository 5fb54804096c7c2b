using ni.ai.b3;
using ni.game.logic;

namespace rescueteam.ai
{
	/// <summary>
	/// The game's behaviour trees, registered with the AI engine by the names the code asks for.
	/// </summary>
	public static class RescueTeamAI
	{
		public static void initAI()
		{
			// Stays put; the walker takes it where it was sent.
			AIEngine.registerBTree(SystemStrings.str_idle, new IdleNode());
			// Walks its way, then does what it was sent for, then stays.
			AIEngine.registerBTree(SystemStrings.str_pathFollowing, new Sequence(new WaitArrivedNode(), new ActionsAtPlaceNode(), new IdleNode()));
		}
	}
}
