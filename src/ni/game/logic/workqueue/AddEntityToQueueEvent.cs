using System.Collections.Generic;
using Behaviours;
using ni.events;
using ni.game.logic.features;
using ni.utils.str;

namespace ni.game.logic.workqueue
{
	/// <summary>
	/// Asks for workers to be sent to an entity, for the work its actor work feature describes; the
	/// work queue keeps, per role, the workers it has sent, and the work counts those that have come.
	/// </summary>
	public class AddEntityToQueueEvent : AbstractEvent
	{
		public readonly GameEntity myEntity;
		public readonly ActorWorkFeature myActorWorkFeature;
		/// <summary>Whether the work is one of actors (an actor work feature describes it).</summary>
		public readonly bool myIsActorWorkFeature;
		/// <summary>How many of the sent workers have come to the entity.</summary>
		public int myWorkersAtWorkPlace;
		private readonly Dictionary<Str, List<GameEntity>> myWorkers = new Dictionary<Str, List<GameEntity>>();

		public AddEntityToQueueEvent(ActorWorkFeature actorWorkFeature, GameEntity entity)
		{
			myEntity = entity;
			myActorWorkFeature = actorWorkFeature;
			myIsActorWorkFeature = actorWorkFeature != null;
		}

		public ActorData getActorData(Str role, int index)
		{
			return myActorWorkFeature.getActorData(role, index);
		}

		/// <summary>How many actors the work needs in all.</summary>
		public int getTotalActorsAmount()
		{
			return myActorWorkFeature.getTotalActorsCount();
		}

		/// <summary>The workers of the role sent to the entity, or null.</summary>
		public List<GameEntity> getWorkers(Str role)
		{
			List<GameEntity> workers;
			return myWorkers.TryGetValue(role, out workers) ? workers : null;
		}

		/// <summary>How many more workers of the role the work needs.</summary>
		public int getMissingWorkers(Str role)
		{
			List<GameEntity> workers = getWorkers(role);
			return myActorWorkFeature.getActorsData()[role].Count - (workers == null ? 0 : workers.Count);
		}

		public void addWorker(Str role, GameEntity worker)
		{
			if (!myWorkers.ContainsKey(role))
				myWorkers.Add(role, new List<GameEntity>());
			myWorkers[role].Add(worker);
		}
	}
}
