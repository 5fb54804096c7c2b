/*
 * Turns an entity into a menu of child features loaded from the "featuresInMenu" JSON array.
 * Actions are gathered through the menu's children, and the children allowed at the current level
 * and switch state are filtered for display. doActions fires a FeaturesMenuEvent instead of
 * running actions itself. When an upgrade indicator resource is configured, bind attaches an
 * animated indicator that shows whether the upgrade child can run now, and registers its teardown
 * with the entity's cleanup component.
 */
using System.Collections.Generic;
using App.Settings;
using Behaviours;
using C;
using e;
using LevelEditing;
using ni.animation;
using ni.animation.mesh;
using ni.game.based;
using ni.game.logic.actions;
using ni.serialization;
using Synchronization;


namespace ni.game.logic.features
{

    public class FeaturesMenuFeature : FeatureBase
    {

        private static readonly string str_upgrade = "%action_upgrade%";

        private readonly BoolFlagSet<FeatureBase> myFeaturesInMenu = new BoolFlagSet<FeatureBase>(8);

        private utils.str.Str upgradeIndicator;

        public BoolFlagSet<FeatureBase> getFeaturesInMenu()
        {
            return myFeaturesInMenu;
        }

        /// <summary>
        /// Concatenates matching actions from each child in menu order; an empty menu gives an
        /// empty list.
        /// </summary>
        public override List<ActionBase> getActionsByType(ni.utils.str.Str actionType)
        {
            var returnValue = new List<ActionBase>();
            for (int i =0; i < myFeaturesInMenu.size(); i++)
            {
                returnValue.AddRange(myFeaturesInMenu.get(i).getActionsByType(actionType));
            }

            return returnValue;
        }

        public List<FeatureBase> getValidFeatures()
        {
            List<FeatureBase> returnValue = new List<FeatureBase>();
            for (int i = 0; i < myFeaturesInMenu.size(); i++)
            {
                var feature = myFeaturesInMenu.get(i);
                // A child is listed only if the current level number has reached its minimum level
                // and its switch variable check passes.
                if (feature.getMinLevel() <= LevelObject.getLevelObject().getLevelNum() && feature.checkSwitchVar())
                {
                    returnValue.Add(feature);
                }
            }

            return returnValue;
        }

        public FeatureBase getUpgradeFeature()
        {
            FeatureBase returnValue = null;
            for (int i = 0; i < myFeaturesInMenu.size(); i++)
            {
                var feature = myFeaturesInMenu.get(i);
                // The loop does not stop at a match, so when several children qualify the last one
                // in the menu is returned; null means none qualified.
                if (feature.getMinLevel() <= LevelObject.getLevelObject().getLevelNum() && feature.checkSwitchVar() && feature.getPresentationName() == str_upgrade)
                {
                    returnValue = feature;
                }
            }

            return returnValue;
        }

        public override void loadFromJson(JsonSerializer json)
        {
            base.loadFromJson(json);
            upgradeIndicator = json.getStr("upgradeIndicator");
            var features = json.getArray("featuresInMenu");
            if (features != null)
            {
                for (var i = 0; i < features.size(); i++)
                {
                    var featureJson = features.getItem(i);
                    // Each child is built through FeatureFabric, so it gets the concrete type
                    // named in its own JSON entry.
                    myFeaturesInMenu.add(FeatureFabric.loadFromJson(featureJson));
                }
            }
        }

        public override void bind(GameEntity entity)
        {
            base.bind(entity);
            for (int i = 0; i < myFeaturesInMenu.size(); i++)
            {
                // Each child refreshes its cost from variables at bind time, before the indicator
                // is set up.
                myFeaturesInMenu.get(i).updateCostFromVar();
            }

            if (!ni.utils.str.Str.isNullOrEmpty(upgradeIndicator))
            {
                var feature = getUpgradeFeature();
                if (feature != null)
                {
                    // The indicator state is recomputed from canDoActions on the upgrade child,
                    // which is called with null.
                    setupUpgradeIndicator(entity, entity.getComponent<ActionCleanupComponent>(ActionCleanupComponent.TypeId), () => feature.canDoActions(null));
                }

            }
        }

        public override void doActions(GameEntity entity, ActionCallback completed = null)
        {
            WorkState blackboardComponent = entity.getComponent<WorkState>(WorkState.TypeId);
            // The menu opens only when the entity is not accepted for work and click actions are
            // not disabled; otherwise the call does nothing.
            if (blackboardComponent.values.get(SystemStrings.str_acceptedForWork) == null && !blackboardComponent.values.getBool(SystemStrings.str_clickActionsDisabled))
            {
                GameContext.eventBus.fireEvent(new FeaturesMenuEvent(this, entity, true));
            }
        }

        private void setupUpgradeIndicator(GameEntity entity, ActionCleanupComponent gameObjectDescriptorComponent, ArrivalCondition condition)
        {
            var indicator = (MeshAnimator)AnimatorRegistry.createFromResource(upgradeIndicator, true, false);
            indicator.setSequence(SystemStrings.str_idle0);
            var transformDataComponent = entity.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId);
            var meshAnimator = transformDataComponent.getBaseObject();
            meshAnimator.addPart(SystemStrings.str_indicator, indicator, UnityEngine.Vector3.zero, PartTypeEnum.indicator, false);
            // The indicator starts at idle0. The job, scheduled with delay 350, switches it to
            // idle1 when the condition holds and back to idle0 when it does not.
            var job = GameContext.gameplayJobManager.schedule(350, () =>
            {
                if (condition())
                {
                    indicator.setSequence(SystemStrings.str_idle1);
                }
                else
                {
                    indicator.setSequence(SystemStrings.str_idle0);
                }
            }, "updateBuildingIndicator", true);
            // Cleanup cancels the update job first so it can't touch a removed part, detaches the
            // indicator, and then destroys it in a zero-delay job, skipping that step if the
            // indicator is no longer alive.
            gameObjectDescriptorComponent.addForCleanup(this, () =>
            {
                GameContext.gameplayJobManager.cancel(job);
                meshAnimator.removePart(indicator);
                GameContext.gameplayJobManager.schedule(0, () =>
                {
                    if (indicator.isAlive())
                    {
                        indicator.destroy();
                    }
                }, "destroy indicator");
            });
        }
    }
}
