using a;
using ni.events;
using ni.utils.str;

namespace ni.game.logic.workqueue
{
	/// <summary>
	/// Sent when a worker of a role sets off to an entity.
	/// </summary>
	public class WorkerRunningToEntity : AbstractEvent
	{
		public readonly Entity worker;
		public readonly Str role;
		public readonly Entity target;

		public WorkerRunningToEntity(Entity worker, Str role, Entity target)
		{
			this.worker = worker;
			this.role = role;
			this.target = target;
		}
	}
}
