using Behaviours;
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
			// A worker sent to an order: it walks there (turning back when the order is cancelled),
			// works, plays its finish, then takes the next order of its role or walks home and parks.
			AIEngine.registerBTree(SystemStrings.str_runToWork, new Sequence(
				new SetFollowFlagNode(true),
				new Selector(new IfWorkCancelledNode(), new WaitArrivedNode()),
				new Selector(new IfWorkCancelledNode(), new UnitWorkNode()),
				new PlayFinishSequenceNode(),
				new Selector(
					new Sequence(new IfThereIsWorkNode(), new TakeNextWorkNode()),
					new Sequence(new ReturnToBaseNode(), new SetFollowFlagNode(true), new WaitArrivedNode(), new ParkAtBaseNode()))));
		}
	}
}
