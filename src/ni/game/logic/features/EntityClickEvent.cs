/*
 * Event that carries the clicked entity in a read-only field.
 */
using Behaviours;
using ni.events;

namespace ni.game.logic.features
{
    public class EntityClickEvent : AbstractEvent
    {
        public readonly GameEntity myEntity;

        public EntityClickEvent(GameEntity entity)
        {
            myEntity = entity;
        }
    }
}
