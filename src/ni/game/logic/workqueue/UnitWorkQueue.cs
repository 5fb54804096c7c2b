using System.Collections.Generic;
using Behaviours;
using LevelEditing;
using ni.utils.str;
using UnityEngine;

namespace ni.game.logic.workqueue
{
	/// <summary>
	/// The work queue: the orders for work on entities (AddEntityToQueueEvent), each marked with a
	/// check mark (CheckMarkEvent) until it is done or cancelled (CancelWorkOnItemEvent); and the
	/// registry of workers: the bases each role's workers start from, the workers of each role, the
	/// counted workers waiting at their base and the busy ones.
	/// </summary>
	public static class UnitWorkQueue
	{
		private static readonly List<AddEntityToQueueEvent> myQueue = new List<AddEntityToQueueEvent>();
		private static readonly HashSet<GameEntity> myMarked = new HashSet<GameEntity>();
		private static readonly Dictionary<Str, int> myWorkersAtBase = new Dictionary<Str, int>();
		private static readonly Dictionary<Str, List<GameEntity>> myBusyWorkers = new Dictionary<Str, List<GameEntity>>();
		private static ni.events.EventBus myBus;

		/// <summary>Starts an empty queue that takes the game's orders and cancels.</summary>
		public static void init()
		{
			myQueue.Clear();
			myMarked.Clear();
			myWorkersAtBase.Clear();
			myBusyWorkers.Clear();
			myWorkerBases.Clear();
			myWorkers.Clear();
			if (myBus == App.Settings.GameContext.eventBus)
				return;
			myBus = App.Settings.GameContext.eventBus;
			myBus.registerListener<AddEntityToQueueEvent>(addToQueue);
			myBus.registerListener<CancelWorkOnItemEvent>(evt => tryCancelWorkOnItem(evt.entity));
		}

		private static void addToQueue(AddEntityToQueueEvent order)
		{
			if (isEntityMarked(order.myEntity))
				return;
			myQueue.Add(order);
			myMarked.Add(order.myEntity);
			order.myEntity.setBlackboardValue(SystemStrings.str_acceptedForWork, true);
			App.Settings.GameContext.eventBus.fireEvent(new CheckMarkEvent(order.myEntity, true, false));
		}

		/// <summary>Whether the entity has work ordered (queued or going on).</summary>
		public static bool isEntityMarked(GameEntity entity)
		{
			return myMarked.Contains(entity);
		}

		/// <summary>Cancels the work ordered on the entity: it leaves the queue and loses its mark; false when it had none.</summary>
		public static bool tryCancelWorkOnItem(GameEntity entity)
		{
			if (!myMarked.Remove(entity))
				return false;
			myQueue.RemoveAll(order => order.myEntity == entity);
			ni.game.based.EntityUtils.removeBlackboardEntry(entity, SystemStrings.str_acceptedForWork);
			App.Settings.GameContext.eventBus.fireEvent(new CheckMarkEvent(entity, false, true));
			return true;
		}

		/// <summary>Adds counted workers of the role to those waiting at their base.</summary>
		public static void registerWorkersAmount(Str role, int amount)
		{
			int count;
			myWorkersAtBase.TryGetValue(role, out count);
			myWorkersAtBase[role] = count + amount;
		}

		public static void unRegisterWorkersAmount(Str role, int amount)
		{
			registerWorkersAmount(role, -amount);
		}

		/// <summary>How many counted workers of the role wait at their base.</summary>
		public static int getWorkersAtBaseCount(Str role)
		{
			int count;
			myWorkersAtBase.TryGetValue(role, out count);
			return count;
		}

		/// <summary>Counts the worker of the role as busy: it takes no new work.</summary>
		public static void busyWorker(Str role, GameEntity worker)
		{
			List<GameEntity> busy = listOf(myBusyWorkers, role);
			if (!busy.Contains(worker))
				busy.Add(worker);
		}
		private static readonly Dictionary<Str, List<WorkerBaseFeature>> myWorkerBases = new Dictionary<Str, List<WorkerBaseFeature>>();
		private static readonly Dictionary<Str, List<GameEntity>> myWorkers = new Dictionary<Str, List<GameEntity>>();

		private static readonly Str str_initialCamera = Str.create("initial.camera");
		private static readonly Str str_initialPosition = Str.create("initial.position");
		private static readonly Str str_initialSequence = Str.create("initial.sequence");

		private static List<T> listOf<T>(Dictionary<Str, List<T>> lists, Str role)
		{
			List<T> list;
			if (!lists.TryGetValue(role, out list))
				lists.Add(role, list = new List<T>());
			return list;
		}

		public static void registerWorkerRole(Str role, WorkerBaseFeature workerBase)
		{
			List<WorkerBaseFeature> bases = listOf(myWorkerBases, role);
			if (!bases.Contains(workerBase))
				bases.Add(workerBase);
		}

		public static void unRegisterWorkerRole(Str role, WorkerBaseFeature workerBase)
		{
			listOf(myWorkerBases, role).Remove(workerBase);
		}

		/// <summary>The bases of the role, in the order they registered; null when it has none.</summary>
		public static List<WorkerBaseFeature> getWorkerBases(Str role)
		{
			List<WorkerBaseFeature> bases;
			return myWorkerBases.TryGetValue(role, out bases) && bases.Count > 0 ? bases : null;
		}

		/// <summary>Counts the entity as a worker of the role.</summary>
		public static void incWorker(Str role, GameEntity worker)
		{
			listOf(myWorkers, role).Add(worker);
		}

		public static int getTotalWorkersCount(Str role)
		{
			return listOf(myWorkers, role).FindAll(worker => worker.isAlive()).Count;
		}

		/// <summary>Keeps where the worker starts (camera angle, place, sequence), to return it there later.</summary>
		public static void storeInitialCameraAndPosition(WorkState state, int cameraIndex, Vector3 position, int sequenceIndex)
		{
			state.values.set(str_initialCamera, cameraIndex);
			state.values.set(str_initialPosition, position);
			state.values.set(str_initialSequence, sequenceIndex);
		}
	}
}
