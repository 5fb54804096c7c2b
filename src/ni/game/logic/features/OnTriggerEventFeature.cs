/*
 * Runs the feature's actions when a TriggerCompletedEvent arrives whose trigger action matches the
 * configured "event" name. The listener holder is kept in the entity's WorkState, so a repeated
 * bind replaces the earlier subscription and unbind can remove it. With "unlistenAfterTrigger"
 * set, the subscription ends after the first matching event.
 */
using App.Settings;
using Behaviours;
using LevelEditing;
using ni.events;
using ni.serialization;

namespace ni.game.logic.features
{
    public class OnTriggerEventFeature : FeatureBase
    {
        private static readonly utils.str.Str str_OnTriggerEventFeatureData = ni.utils.str.Str.create("OnTriggerEventFeatureData");

        private utils.str.Str myTriggerEvent;

        private bool myUnlistenAfterTrigger;

        public override void loadFromJson(JsonSerializer json)
        {
            base.loadFromJson(json);
            myTriggerEvent = json.getStr("event");
            myUnlistenAfterTrigger = json.getBool("unlistenAfterTrigger", false);
        }

        public override void bind(GameEntity entity)
        {
            base.bind(entity);
            var blackboardComponent = entity.getComponent<WorkState>(WorkState.TypeId);
            // Dropping an earlier holder first keeps a rebind from leaving two listeners that
            // would both run the actions.
            IListenerHolder listener = blackboardComponent.values.get(str_OnTriggerEventFeatureData) as IListenerHolder;
            if (listener != null)
            {
                listener.unlisten();
            }
            blackboardComponent.values.set(
                                        str_OnTriggerEventFeatureData, 
                                        GameContext.eventBus.registerListener<TriggerCompletedEvent>(
                                            action =>
                                            {
                                                // Compares against the string form of the configured
                                                // name; events for other triggers are ignored.
                                                if (action.TRIGGER_ACTION.Equals(myTriggerEvent.String))
                                                {
                                                    if (myUnlistenAfterTrigger)
                                                    {
                                                        // Reads the holder back from the WorkState because
                                                        // the captured local still refers to the earlier
                                                        // listener, not to this one.
                                                        listener = (IListenerHolder)blackboardComponent.values.get(str_OnTriggerEventFeatureData);
                                                        if (listener != null)
                                                        {
                                                            listener.unlisten();
                                                        }
                                                    }
                                                    // Actions still run on the matching event that ends
                                                    // the subscription.
                                                    doActions(entity);
                                                }
                                            }));
        }

        public override void unbind(GameEntity entity)
        {
            base.unbind(entity);
            var blackboardComponent = entity.getComponent<WorkState>(WorkState.TypeId);
            // When no holder is stored there is nothing to stop.
            IListenerHolder listener = blackboardComponent.values.get(str_OnTriggerEventFeatureData) as IListenerHolder;
            if (listener != null)
            {
                listener.unlisten();
                blackboardComponent.values.remove(str_OnTriggerEventFeatureData);
            }
        }
    }
}
