using Behaviours;
using ni.events;
using ni.game.logic.features;
using ni.utils.str;

namespace ni.game.logic.workqueue
{
	/// <summary>
	/// Asks for workers to be sent to an entity, for the work its actor work feature describes.
	/// </summary>
	public class AddEntityToQueueEvent : AbstractEvent
	{
		public readonly GameEntity myEntity;
		public readonly ActorWorkFeature myActorWorkFeature;

		public AddEntityToQueueEvent(ActorWorkFeature actorWorkFeature, GameEntity entity)
		{
			myEntity = entity;
			myActorWorkFeature = actorWorkFeature;
		}

		public ActorData getActorData(Str role, int index)
		{
			return myActorWorkFeature.getActorData(role, index);
		}
	}
}
