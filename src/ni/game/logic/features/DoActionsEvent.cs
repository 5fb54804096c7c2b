/*
 * Event object that carries a feature, the set of actions to run and the target entity; the
 * constructor only stores the three values.
 */
using Behaviours;
using C;
using ni.events;
using ni.game;
using ni.game.logic.actions;

namespace ni.game.logic.features
{
    public class DoActionsEvent : AbstractEvent
    {
        public FeatureBase feature;

        public BoolFlagSet<ActionBase> actions;

        public GameEntity entity;

        public DoActionsEvent(FeatureBase feature, BoolFlagSet<ActionBase> actions, GameEntity entity)
        {
            this.feature = feature;
            this.actions = actions;
            this.entity = entity;
        }
    }
}
