using Behaviours;
using ni.events;
using ni.utils.str;

namespace ni.game.logic.workqueue
{
	/// <summary>
	/// Sent when a worker of the role is free for new work.
	/// </summary>
	public class WorkerFreeEvent : AbstractEvent
	{
		public readonly Str ROLE;
		public readonly GameEntity myWorker;

		public WorkerFreeEvent(Str role, GameEntity worker)
		{
			ROLE = role;
			myWorker = worker;
		}
	}
}
