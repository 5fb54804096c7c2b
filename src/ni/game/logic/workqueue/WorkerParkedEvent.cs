using ni.events;
using ni.utils.str;

namespace ni.game.logic.workqueue
{
	/// <summary>
	/// Sent when a worker of the role has parked at its base.
	/// </summary>
	public class WorkerParkedEvent : AbstractEvent
	{
		public readonly Str myWorkerRole;

		public WorkerParkedEvent(Str workerRole)
		{
			myWorkerRole = workerRole;
		}
	}
}
