using a;
using Behaviours;
using ni.events;
using ni.utils.str;

namespace ni.game.logic.workqueue
{
	/// <summary>
	/// Sent when a worker of a role sets off to an entity.
	/// </summary>
	public class WorkerRunningToEntity : AbstractEvent
	{
		public readonly Entity myWorker;
		public readonly Str myActorRole;
		public readonly GameEntity myTarget;

		public WorkerRunningToEntity(Entity worker, Str role, GameEntity target)
		{
			myWorker = worker;
			myActorRole = role;
			myTarget = target;
		}
	}
}
