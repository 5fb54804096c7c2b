using System.Collections.Generic;
using a;
using App.Settings;
using Behaviours;
using e;
using LevelEditing;
using ni.ai.b3;
using ni.algo.graph;
using ni.animation.mesh;
using ni.game.based;
using ni.game.logic.features;
using ni.game.spots;
using ni.game.units;
using ni.utils.str;
using UnityEngine;

namespace ni.game.logic.workqueue
{
	/// <summary>
	/// The work queue: the orders for work on entities (AddEntityToQueueEvent), each marked with a
	/// check mark (CheckMarkEvent) until its work starts or it is cancelled (CancelWorkOnItemEvent,
	/// which gives its cost back);
	/// an order waits in the queue until a free worker of each role it needs is sent to it (from a
	/// base's counted workers, or a self-based worker parked at its place); and the registry of
	/// workers: the bases each role's workers start from, the workers of each role, the counted
	/// workers waiting at their base and the busy ones, which take no work.
	/// </summary>
	public static class UnitWorkQueue
	{
		private static readonly List<AddEntityToQueueEvent> myQueue = new List<AddEntityToQueueEvent>();
		private static readonly HashSet<GameEntity> myMarked = new HashSet<GameEntity>();
		private static readonly Dictionary<Str, int> myWorkersAtBase = new Dictionary<Str, int>();
		private static readonly Dictionary<Str, List<GameEntity>> myBusyWorkers = new Dictionary<Str, List<GameEntity>>();
		private static ni.events.EventBus myBus;

		/// <summary>Starts an empty queue that takes the game's orders and cancels, and empties it as each level loads.</summary>
		public static void init()
		{
			myQueue.Clear();
			myMarked.Clear();
			myWorkersAtBase.Clear();
			myBusyWorkers.Clear();
			myWorkerBases.Clear();
			myWorkers.Clear();
			if (myBus == GameContext.eventBus)
				return;
			myBus = GameContext.eventBus;
			myBus.registerListener<LevelPreLoadEvent>(evt => init());
			myBus.registerListener<AddEntityToQueueEvent>(addToQueue);
			myBus.registerListener<CancelWorkOnItemEvent>(evt =>
			{
				// The player's cancel before the work starts gives the order's cost back.
				if (tryCancelWorkOnItem(evt.entity))
					evt.workRequest.myActorWorkFeature.refundCost();
			});
		}

		private static void addToQueue(AddEntityToQueueEvent order)
		{
			if (isEntityMarked(order.myEntity))
				return;
			myQueue.Add(order);
			myMarked.Add(order.myEntity);
			order.myEntity.setBlackboardValue(SystemStrings.str_acceptedForWork, true);
			GameContext.eventBus.fireEvent(new CheckMarkEvent(order.myEntity, true, false));
			dispatch();
		}

		/// <summary>Sends free workers to the waiting orders, first come first served.</summary>
		private static void dispatch()
		{
			foreach (AddEntityToQueueEvent order in myQueue.ToArray())
			{
				foreach (Str role in order.myActorWorkFeature.getActorRoles())
				{
					while (order.getMissingWorkers(role) > 0)
					{
						WorkerBaseFeature workerBase;
						GameEntity worker = takeFreeWorker(role, out workerBase);
						if (worker == null)
							break;
						GameContext.eventBus.fireEvent(new BoeingMedEvacRelocation(role));
						sendToWork(order, role, worker, workerBase);
					}
				}
			}
		}

		/// <summary>Whether the order still needs workers.</summary>
		private static bool isWaiting(AddEntityToQueueEvent order)
		{
			return order.myActorWorkFeature.getActorRoles().Exists(role => needs(order, role));
		}

		private static void sendToWork(AddEntityToQueueEvent order, Str role, GameEntity worker, WorkerBaseFeature workerBase)
		{
			order.addWorker(role, worker);
			if (!isWaiting(order))
				myQueue.Remove(order);
			worker.getComponent<SpeedComponent>(SpeedComponent.TypeId).isWorkCancelled = false;
			List<Node<SpotNode>> path = WorkerBaseFeature.findPath(worker, order.myEntity, null, order.myActorWorkFeature.searchPathToDot);
			workerBase.processWorkRequest(order, path ?? new List<Node<SpotNode>>(), worker);
		}

		/// <summary>
		/// A free worker of the role and the base it belongs to: one of the counted workers waiting at
		/// a base, made by the role's fabric and put at the base's dot, else a self-based worker
		/// parked at its place; null when there is none.
		/// </summary>
		private static GameEntity takeFreeWorker(Str role, out WorkerBaseFeature workerBase)
		{
			workerBase = null;
			List<WorkerBaseFeature> bases = getWorkerBases(role);
			if (bases == null)
				return null;
			workerBase = bases.Find(candidate => !candidate.mySelfBased);
			if (workerBase != null && getWorkersAtBaseCount(role) > 0)
				return createWorkerAtBase(role, workerBase);
			workerBase = bases.Find(candidate => candidate.mySelfBased);
			GameEntity parked = workerBase == null ? null : listOf(myWorkers, role).Find(worker => isFree(worker, role));
			if (parked != null)
				EntityUtils.removeBlackboardEntry(parked, SystemStrings.str_worker_parked);
			return parked;
		}

		/// <summary>Whether the worker waits parked at its place for work: alive, parked and not busy.</summary>
		private static bool isFree(GameEntity worker, Str role)
		{
			return worker.isAlive() && EntityUtils.getObjectFromBlackboard(worker, SystemStrings.str_worker_parked) != null && !listOf(myBusyWorkers, role).Contains(worker);
		}

		/// <summary>Whether the order waits for a worker of the role.</summary>
		private static bool needs(AddEntityToQueueEvent order, Str role)
		{
			return order.myActorWorkFeature.getActorsData().ContainsKey(role) && order.getMissingWorkers(role) > 0;
		}

		/// <summary>
		/// Takes one of the role's counted workers out of the base (WorkersAmountAtBaseChangedEvent):
		/// the role's fabric makes it, it gets its object's features and its role type's speeds, and
		/// it stands at the base's dot; null when the role has no fabric.
		/// </summary>
		public static GameEntity createWorkerAtBase(Str role, WorkerBaseFeature workerBase)
		{
			GameEntity worker = GameContext.entityManager.createEntityByRole(role);
			if (worker == null)
				return null;
			unRegisterWorkersAmount(role, 1);
			GameContext.eventBus.fireEvent(new WorkersAmountAtBaseChangedEvent(role, getWorkersAtBaseCount(role)));
			((EELevelObject)LevelObject.getLevelObject()).addEntity(workerBase.myWorkerBaseEntity.getComponent<LayerState>(LayerState.TypeId).layerNumber, worker);
			GameContext.entityManager.bindEntity(worker);
			((EntityRegistry)worker.add(EntityRegistry.TypeId)).setRole(role);
			GameObjectDescriptor descriptor = GameContext.entityManager.getGameObjectDescriptor(worker);
			GameObjectDescriptorManager.EntityFunction roleTypeHandler = descriptor == null ? null : GameContext.entityManager.getRoleTypeHandler(descriptor.getRoleType());
			if (roleTypeHandler != null)
				roleTypeHandler(worker, role);
			incWorker(role, worker);
			UnitsManager.placeEntityAtDot(worker, Str.create(workerBase.myDot), workerBase.myWorkerBaseEntity);
			return worker;
		}

		/// <summary>Whether an order waits for a worker of the role.</summary>
		public static bool isThereWork(Str role)
		{
			return myQueue.Exists(order => needs(order, role));
		}

		/// <summary>Sends the worker, done with its work, on to the first order that waits for its role; false when none does.</summary>
		public static bool takeNextWork(GameEntity worker)
		{
			Str role = EntityUtils.getRole(worker);
			AddEntityToQueueEvent order = myQueue.Find(waiting => needs(waiting, role));
			if (order == null)
				return false;
			sendToWork(order, role, worker, worker.getComponent<SpeedComponent>(SpeedComponent.TypeId).myWorkerBaseFeature);
			return true;
		}

		/// <summary>
		/// The worker is back at its base: what its work does on its return is done, it is free
		/// (WorkerParkedEvent, WorkerFreeEvent), a counted worker goes into the base and a self-based
		/// one takes its place, angle and sequence again, and the waiting orders get workers.
		/// </summary>
		public static void parkWorkerAtBase(GameEntity worker)
		{
			Str role = EntityUtils.getRole(worker);
			WorkState state = worker.getComponent<WorkState>(WorkState.TypeId);
			FeatureBase returnedToBase = state.values.get(SystemStrings.str_returnedToBase) as FeatureBase;
			state.values.remove(SystemStrings.str_returnedToBase);
			SpeedComponent speed = worker.getComponent<SpeedComponent>(SpeedComponent.TypeId);
			speed.isWorkCancelled = false;
			listOf(myBusyWorkers, role).Remove(worker);
			if (returnedToBase != null)
				returnedToBase.doActions(worker);
			if (speed.myWorkerBaseFeature != null && speed.myWorkerBaseFeature.mySelfBased)
			{
				MeshAnimator animator = worker.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.TypeId).getMeshAnimator();
				EntityUtils.setCamera(worker, (int)state.values.get(str_initialCamera));
				Vector3 position = (Vector3)state.values.get(str_initialPosition);
				worker.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId).setPosition(position.x, position.y);
				animator.setSequence(animator.getSequenceName((int)state.values.get(str_initialSequence)));
				state.values.set(SystemStrings.str_worker_parked, true);
				worker.getComponent<BlackboardState>(BlackboardState.TypeId).blackboard.setRootTask(AIEngine.getBTree(SystemStrings.str_idle));
			}
			else
			{
				GameContext.engine.destroyEntity(worker);
				registerWorkersAmount(role, 1);
				GameContext.eventBus.fireEvent(new WorkersAmountAtBaseChangedEvent(role, getWorkersAtBaseCount(role)));
			}
			GameContext.eventBus.fireEvent(new WorkerParkedEvent(role));
			GameContext.eventBus.fireEvent(new WorkerFreeEvent(role, worker));
			dispatch();
		}

		/// <summary>Takes the check mark off the entity (its work has started, or was cancelled when told so).</summary>
		public static void removeCheckMark(GameEntity entity, bool isCanceled)
		{
			if (myMarked.Remove(entity))
				GameContext.eventBus.fireEvent(new CheckMarkEvent(entity, false, isCanceled));
		}

		/// <summary>Whether the entity has work ordered that has not started yet.</summary>
		public static bool isEntityMarked(GameEntity entity)
		{
			return myMarked.Contains(entity);
		}

		/// <summary>
		/// Cancels the work ordered on the entity before it starts: it leaves the queue, the workers on
		/// their way turn back, and it loses its mark; false when it had none.
		/// </summary>
		public static bool tryCancelWorkOnItem(GameEntity entity)
		{
			if (!isEntityMarked(entity))
				return false;
			myQueue.RemoveAll(order => order.myEntity == entity);
			foreach (List<GameEntity> workers in myWorkers.Values)
				foreach (GameEntity worker in workers)
				{
					SpeedComponent speed = worker.isAlive() ? worker.getComponent<SpeedComponent>(SpeedComponent.TypeId) : null;
					if (speed != null && speed.myAddEntityToQueueEvent != null && speed.myAddEntityToQueueEvent.myEntity == entity)
						speed.isWorkCancelled = true;
				}
			EntityUtils.removeBlackboardEntry(entity, SystemStrings.str_acceptedForWork);
			removeCheckMark(entity, true);
			return true;
		}

		/// <summary>Adds counted workers of the role to those waiting at their base; waiting orders get them.</summary>
		public static void registerWorkersAmount(Str role, int amount)
		{
			int count;
			myWorkersAtBase.TryGetValue(role, out count);
			myWorkersAtBase[role] = count + amount;
			if (amount > 0)
				dispatch();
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

		/// <summary>How many workers of the role could take work now: at their base or parked, and not busy.</summary>
		public static int getFreeWorkersCount(Str role)
		{
			return getWorkersAtBaseCount(role) + listOf(myWorkers, role).FindAll(worker => isFree(worker, role)).Count;
		}

		/// <summary>How many workers of the role are busy: they take no work.</summary>
		public static int getWorkersLockedCount(Str role)
		{
			return listOf(myBusyWorkers, role).FindAll(worker => worker.isAlive()).Count;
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

		/// <summary>How many workers the role has: those out and those waiting at their base.</summary>
		public static int getTotalWorkersCount(Str role)
		{
			return listOf(myWorkers, role).FindAll(worker => worker.isAlive()).Count + getWorkersAtBaseCount(role);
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
