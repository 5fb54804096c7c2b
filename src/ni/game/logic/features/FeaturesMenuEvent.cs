/*
 * Event asking for the features menu of an entity; it carries the menu feature, the entity and a
 * flag that says whether to show the menu.
 */
using Behaviours;
using ni.events;

namespace ni.game.logic.features
{
    public class FeaturesMenuEvent : AbstractEvent
    {
        public FeaturesMenuFeature myFeaturesMenuFeature;

        public GameEntity myEntity;

        public bool myIsShow;

        public FeaturesMenuEvent(FeaturesMenuFeature featuresMenuFeature, GameEntity entity, bool isShow)
        {
            myFeaturesMenuFeature = featuresMenuFeature;
            myEntity = entity;
            myIsShow = isShow;
        }
    }
}
