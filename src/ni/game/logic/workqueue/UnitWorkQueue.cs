using System.Collections.Generic;
using Behaviours;
using LevelEditing;
using ni.utils.str;
using UnityEngine;

namespace ni.game.logic.workqueue
{
	/// <summary>
	/// The work queue's registry of workers: the bases each role's workers start from, and the
	/// workers of each role.
	/// </summary>
	public static class UnitWorkQueue
	{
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
