using a;
using Behaviours;
using LevelEditing;
using ni.game.logic.workqueue;

namespace e
{
	/// <summary>
	/// A worker's run to its work: the request it serves, the base it came from, the target's
	/// cleanup component, and whether it has arrived.
	/// </summary>
	public class SpeedComponent : ComponentKey
	{
		public static readonly int TypeId = ComponentTypeKey.forType(typeof(SpeedComponent)).getId();
		public AddEntityToQueueEvent myAddEntityToQueueEvent;
		public WorkerBaseFeature myWorkerBaseFeature;
		public bool bFinishedMove;
		public ActionCleanupComponent myActorWorkerComponent;
		/// <summary>How fast the entity works (a factor on its work's speed); null for 1.</summary>
		public SpeedProvider jobSpeed;
		/// <summary>The work the entity runs to was cancelled: it goes home.</summary>
		public bool isWorkCancelled;

		/// <summary>The job-speed factor (jobSpeed's value; 1 without one).</summary>
		public float getJobSpeed()
		{
			return jobSpeed == null ? 1f : jobSpeed();
		}

		public override void Reset()
		{
			myAddEntityToQueueEvent = null;
			myWorkerBaseFeature = null;
			bFinishedMove = false;
			myActorWorkerComponent = null;
			jobSpeed = null;
			isWorkCancelled = false;
		}
	}
}
