/*
 * Builds feature objects from JSON by looking up the JSON "name" in a static map of factory
 * delegates. The static constructor fills the map with the built-in features, and
 * registerFeatureFabric adds more entries. loadFromJson creates the instance and then lets it read
 * its own settings from the same JSON.
 */
using C;
using ni.game.logic.workqueue;
using ni.serialization;

namespace ni.game.logic.features
{
    public static class FeatureFabric
    {
        public delegate FeatureBase FeatureFabricDelegate();

        private static readonly KeyedMap<ni.utils.str.Str, FeatureFabricDelegate> myFeaturesMap = new KeyedMap<ni.utils.str.Str, FeatureFabricDelegate>();

        static FeatureFabric()
        {
            myFeaturesMap.set(SystemStrings.str_actorWork, () => new ActorWorkFeature());
            myFeaturesMap.set(SystemStrings.str_buyObject, () => new BuyObjectFeature());
            myFeaturesMap.set(ni.utils.str.Str.create("workerBase"), () => new WorkerBaseFeature());
            myFeaturesMap.set(ni.utils.str.Str.create("idleAnimation"), () => new IdleAnimationFeature());
            myFeaturesMap.set(ni.utils.str.Str.create("autoCheckCost"), () => new AutoCheckCostFeature());
            myFeaturesMap.set(ni.utils.str.Str.create("onTriggerEvent"), () => new OnTriggerEventFeature());
            myFeaturesMap.set(ni.utils.str.Str.create("checkDistance"), () => new CheckDistanceFeature());
            myFeaturesMap.set(ni.utils.str.Str.create("checkIntersection"), () => new CheckIntersectionFeature());
            myFeaturesMap.set(ni.utils.str.Str.create("patrol"), () => new PatrolFeature());
            myFeaturesMap.set(SystemStrings.str_featuresMenu, () => new FeaturesMenuFeature());
        }

        /// <summary>
        /// Registers a factory under name in the shared map that loadFromJson reads, so it has to
        /// run before any JSON that uses that name is loaded.
        /// </summary>
        public static void registerFeatureFabric(ni.utils.str.Str name, FeatureFabricDelegate fabricMethod)
        {
            myFeaturesMap.set(name, fabricMethod);
        }

        public static FeatureBase loadFromJson(JsonSerializer featureJson)
        {
            FeatureBase returnValue;
            var name = featureJson.getStr("name");
            var fabricMethod = myFeaturesMap.get(name);
            if (fabricMethod != null)
            {
                returnValue = fabricMethod();
            }
            else
            {
                // An unknown or missing name falls back to a plain FeatureBase instead of failing,
                // so the entry still loads its base settings.
                returnValue = new FeatureBase();
            }

            returnValue.loadFromJson(featureJson);
            return returnValue;
        }
    }
}
