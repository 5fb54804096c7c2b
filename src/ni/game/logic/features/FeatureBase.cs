/*
 * Defines a configurable game feature: loadFromJson reads its name, display fields, a list of
 * actions and a semicolon-separated resource cost, and bind turns each entry of the JSON
 * "conditions" array into a trigger on one game entity that runs those actions. Triggers include
 * clicks, hover enter and leave, path checks re-evaluated on events, timers with optional
 * checkpoints and progress bars, and immediate autorun. Cost is checked against, taken from and
 * returned to global logic variables through getCost, so an optional filter delegate reshapes it
 * for every caller at once. Each trigger registers an undo callback with the entity's
 * ActionCleanupComponent, owned by this feature, and unbind passes the feature to that component;
 * running timers and progress bars live on the entity's WorkState under keys built from the
 * per-instance id. loadFromJson has to run before bind, getTime or any other member that reads
 * myFeatureJson.
 */
using System;
using System.Collections.Generic;
using App.Settings;
using Behaviours;
using Entities;
using LevelEditing;
using Synchronization;
using ni.algo.graph;
using ni.animation;
using ni.animation.mesh;
using ni.events;
using ni.game.based;
using ni.game.gameresources.events;
using ni.game.logic.actions;
using ni.game.logic.workqueue;
using ni.game.spots;
using ni.serialization;
using ni.ui;
using ni.utils;
using ni.utils.calc;
using ni.utils.math;
using ni.utils.str;
using UnityEngine;
using a;
using C;
using c;
using e;

namespace ni.game.logic.features
{
    public class FeatureBase
    {
        /// <summary>
        /// Receives the parsed cost list and returns the list that getCost hands to every caller in
        /// its place; see myCostFilterDelegate.
        /// </summary>
        public delegate List<CalcVarBase> CostFilterDelegate(List<CalcVarBase> baseCost);

        /// <summary>
        /// Called by click conditions with the result of checkAllConditions; its return value
        /// replaces that result when deciding whether doActions runs.
        /// </summary>
        public delegate bool FeatureHookDelegate(Entity entity, FeatureBase feature, bool allConditionsCheckState);

        /// <summary>
        /// Static counter read and incremented by each new instance to assign myId, so the first
        /// instance gets 0, the next 1, and so on.
        /// </summary>
        private static int _idGenerator;
        /// <summary>
        /// Blackboard key under which one map from feature id to running TimerTween is kept on an
        /// entity's WorkState; all features on that entity share the map and are told apart by
        /// myId.
        /// </summary>
        private static readonly Str str_feature_timerTween = Str.create("feature_timerTween");

        /// <summary>
        /// Compared with the timer condition's "progressBarCondition": "hover" shows the bar only
        /// while the pointer is over the entity, "always" shows it at full alpha, and any other
        /// value creates no bar.
        /// </summary>
        private static readonly Str str_timerProgressBarHover = Str.create("hover");
        private static readonly Str str_timerProgressBarAlways = Str.create("always");

        /// <summary>
        /// Set once per instance from _idGenerator; it keys the timer map and is part of
        /// myStrWorkProgressBar, so two features on one entity keep separate timers and bars.
        /// </summary>
        private readonly int myId = _idGenerator++;
        /// <summary>
        /// Kept after loading because bind and getTime read the "conditions" array again each time
        /// they run.
        /// </summary>
        private ni.serialization.JsonSerializer myFeatureJson;

        /// <summary>
        /// Blackboard key of this feature's progress bar, set in loadFromJson to "workProgressBar"
        /// followed by myId; empty until then.
        /// </summary>
        private Str myStrWorkProgressBar = Str.Empty;

        /// <summary>
        /// Actions run by doActions and counted by hasActions, filled from the JSON "actions" array
        /// in array order.
        /// </summary>
        protected readonly BoolFlagSet<ActionBase> myActions = new BoolFlagSet<ActionBase>(8);
        protected Str myRole;
        /// <summary>
        /// Parsed cost entries, each pairing a logic variable name with the amount checked and
        /// spent; loadFromJson appends to it and updateCostFromVar rebuilds it.
        /// </summary>
        private readonly List<CalcVarBase> myCost = new List<CalcVarBase>();
        /// <summary>
        /// Level string key; when it resolves to a non-empty value at bind time, that value
        /// replaces the cost from JSON.
        /// </summary>
        protected Str myCostVarName = Str.Empty;
        /// <summary>
        /// Raw "cost" text, such as "a=10;b=5", kept so updateCostFromVar can fall back to it when
        /// the level string is empty.
        /// </summary>
        protected Str myDefaultCostStr = Str.Empty;
        private Str myName;
        protected Str myIndicator;
        protected Str myIndicatorType;
        /// <summary>
        /// Variable name handed to LogicHelper.checkSwitchVar; setSwitchVar can replace it at
        /// runtime.
        /// </summary>
        private Str mySwitchVar;
        private Str myButtonBlockedDescription;

        private string myDescription;
        private string myPresentationName;
        private Str myIconName;

        /// <summary>
        /// Read from the timer condition in bind and used by createTimerTween and restartTimerTween
        /// to choose how the progress bar is shown.
        /// </summary>
        protected Str myTimerProgressBarCondition = Str.Empty;

        /// <summary>
        /// Set from the timer condition's "repeat" flag in bind; when false, the timer and its
        /// progress bar are removed after the first completion.
        /// </summary>
        private bool myTimerRepeatable;
        /// <summary>
        /// Timer length resolved in bind; getTime returns it when it is nonzero and no time
        /// variable is set.
        /// </summary>
        private float myTime;
        /// <summary>
        /// Spread around myTime; when nonzero, bind draws the duration from randomNormal between
        /// (int)myTime - myDeltaTime and (int)myTime + myDeltaTime.
        /// </summary>
        private int myDeltaTime;
        /// <summary>
        /// Set when the timer's "time" starts with "$"; getTime then reads that variable live
        /// instead of the cached myTime.
        /// </summary>
        private Str myTimeVarName;
        /// <summary>
        /// Multiplier applied to the duration only when bind creates the timer; a value set later
        /// does not change a running timer, and restartTimerTween reuses the already scaled tween.
        /// </summary>
        private float myTimerCoeff = 1f;
        /// <summary>
        /// Blackboard key "&lt;name&gt;.unbinded": bind removes it at the end and every cleanup
        /// callback sets it, so its presence marks this feature as unbound on the entity.
        /// </summary>
        protected Str myUnbindKey;
        /// <summary>
        /// From "minLevel", default 0; only exposed through getMinLevel here.
        /// </summary>
        private int myMinLevel;

        /// <summary>
        /// Static, so a hook set here applies to the click conditions of every feature instance.
        /// </summary>
        public static FeatureHookDelegate myClickConditionHook;

        /// <summary>
        /// From "repeatableInMenu", default false; only exposed through the property here.
        /// </summary>
        private bool myRepeatableInMenu;

        public int id
        {
            get { return myId; }
        }

        /// <summary>
        /// The property and setTimerCoeff both write myTimerCoeff.
        /// </summary>
        public float timerCoeff
        {
            get { return myTimerCoeff; }
            set { myTimerCoeff = value; }
        }

        /// <summary>
        /// When set, getCost returns this delegate's result instead of myCost, so canDoActions,
        /// spendCost and refundCost all work on the filtered list.
        /// </summary>
        public CostFilterDelegate myCostFilterDelegate;

        public bool repeatableInMenu
        {
            get { return myRepeatableInMenu; }
        }

        /// <summary>
        /// Reads all configuration from featureJson. Actions and cost entries are appended to
        /// myActions and myCost, which are not cleared here, so each call adds to what earlier
        /// calls loaded.
        /// </summary>
        public virtual void loadFromJson(ni.serialization.JsonSerializer featureJson)
        {
            // Built from myId so the key differs between instances even when two features share a
            // name.
            myStrWorkProgressBar = Str.create("workProgressBar" + myId);
            myFeatureJson = featureJson;
            myName = myFeatureJson.getStr("name");
            // Built from getName, so it depends on the "name" read just above.
            myUnbindKey = Str.create(getName() + ".unbinded");
            myIndicator = myFeatureJson.getStr("indicator");
            myIndicatorType = myFeatureJson.getStr("indicatorType", SystemStrings.str_default);
            myDescription = myFeatureJson.getString("description", "");
            myPresentationName = myFeatureJson.getString("presentationName", "");
            myRole = myFeatureJson.getStr("role");
            myIconName = myFeatureJson.getStr("iconName");
            mySwitchVar = myFeatureJson.getStr("switchvar");
            myButtonBlockedDescription = myFeatureJson.getStr("buttonBlockedDescription");
            myMinLevel = myFeatureJson.getInt("minLevel", 0);
            myRepeatableInMenu = myFeatureJson.getBool("repeatableInMenu", false);

            // Each element is turned into an action by ActionFabric; without an "actions" array
            // the feature has no actions and hasActions returns false.
            ni.serialization.JsonSerializer.Array actionsJsonArray = myFeatureJson.getArray("actions");
            if (actionsJsonArray != null)
            {
                for (int i = 0; i < actionsJsonArray.size(); i++)
                {
                    ni.serialization.JsonSerializer actionJson = actionsJsonArray.getItem(i);
                    myActions.add(ActionFabric.loadFromJson(actionJson));
                }
            }

            myCostVarName = myFeatureJson.getStr("costVar");
            myDefaultCostStr = myFeatureJson.getStr("cost");
            string defaultCostString = myDefaultCostStr.String;
            // Entries are separated by ";" and written "name=amount"; for example "a=10;b=2.5"
            // yields a→10 and b→2.5. An entry without "=", including the empty entry after a
            // trailing ";", has no keyValueSplit[1], so indexing it throws.
            if (!string.IsNullOrEmpty(defaultCostString))
            {
                var itemsStr = defaultCostString.Split(';');
                foreach (var itemStr in itemsStr)
                {
                    var keyValueSplit = itemStr.Split('=');

                    // The amount is parsed with NIMathUtils.ParseToFloat; the last two constructor
                    // arguments are the same for every entry.
                    myCost.Add(new CalcVarFloat(Str.create(keyValueSplit[0]), NIMathUtils.ParseToFloat(keyValueSplit[1]),
                                                0.0f, string.Empty));
                }
            }
        }

        public int getMinLevel()
        {
            return myMinLevel;
        }

        /// <summary>
        /// Delegates to LogicHelper with whatever switch variable name is current, including one
        /// set through setSwitchVar.
        /// </summary>
        public bool checkSwitchVar()
        {
            return LogicHelper.checkSwitchVar(mySwitchVar);
        }

        public Str getSwitchVar()
        {
            return mySwitchVar;
        }

        public void setSwitchVar(Str newValue)
        {
            mySwitchVar = newValue;
        }

        public Str getButtonBlockedDescription()
        {
            return myButtonBlockedDescription;
        }

        public string getIndicator()
        {
            return myIndicator.String;
        }

        public string getDescription()
        {
            return myDescription;
        }

        public void setDescription(string description)
        {
            myDescription = description;
        }

        public string getPresentationName()
        {
            return myPresentationName;
        }

        public Str getIconName()
        {
            return myIconName;
        }

        public void setTimerCoeff(float coeff)
        {
            myTimerCoeff = coeff;
        }

        public Str getName()
        {
            return myName;
        }

        /// <summary>
        /// Resolution order: a "$" time variable captured by bind is read live; otherwise a nonzero
        /// cached myTime; otherwise the JSON timer condition is read again, and 0 is returned when
        /// there is none. For example, "time": "$t" reads variable t, and "time": 12 with no
        /// customTime gives 12.
        /// </summary>
        public float getTime()
        {
            if (!Str.isNullOrEmpty(myTimeVarName))
            {
                return TypeConvert.asFloat(GameContext.logicManager.getVariable(myTimeVarName).getValue());
            }

            // myTime is set only by bind, so before binding, or when the configured time is 0, the
            // JSON is consulted.
            if (myTime != 0)
            {
                return myTime;
            }

            ni.serialization.JsonSerializer.Array conds = myFeatureJson.getArray("conditions");
            for (int i = 0; conds != null && i < conds.size(); i++)
            {
                ni.serialization.JsonSerializer condition = conds.getItem(i);
                // Only the first timer condition that yields a value decides the result; entries
                // of other types are skipped.
                if (condition.getStr("type") == SystemStrings.str_timer)
                {
                    string timeString = condition.getString("time", "");
                    if (timeString.StartsWith("$"))
                    {
                        return TypeConvert.asFloat(
                            GameContext.logicManager.getVariable(Str.create(timeString.Substring(1)))
                                .getValue());
                    }

                    // When customTime names a level string that turns out empty, nothing is
                    // returned and the loop moves on to later conditions, ending at 0 if none
                    // match; bind instead falls back to "time" in this case.
                    Str customTimeVarName = condition.getStr("customTime");
                    if (!Str.isNullOrEmpty(customTimeVarName))
                    {
                        var customTime = LevelObject.getLevelObject().getLevelString(customTimeVarName);
                        if (customTime != Str.Empty)
                        {
                            return TypeConvert.asFloat(customTime.ToString());
                        }
                    }
                    else
                    {
                        return condition.getFloat("time", 0);
                    }
                }
            }

            return 0.0f;
        }

        /// <summary>
        /// Without a filter the internal list itself is returned, so a caller that changes it
        /// changes the feature's cost.
        /// </summary>
        public List<CalcVarBase> getCost()
        {
            if (myCostFilterDelegate != null)
            {
                return myCostFilterDelegate.Invoke(myCost);
            }

            return myCost;
        }

        /// <summary>
        /// Returns the first action whose type matches, or null when none does.
        /// </summary>
        public ActionBase getActionByType(Str actionType)
        {
            for (int i = 0; i < myActions.size(); i++)
            {
                if (myActions.get(i).getType() == actionType)
                {
                    return myActions.get(i);
                }
            }

            return null;
        }

        /// <summary>
        /// Builds a new list on each call; updateChangeVariableActionsFromVar goes through this
        /// virtual method.
        /// </summary>
        public virtual List<ActionBase> getActionsByType(Str actionType)
        {
            List<ActionBase> actions = new List<ActionBase>();
            for (int i = 0; i < myActions.size(); i++)
            {
                if (myActions.get(i).getType() == actionType)
                {
                    actions.Add(myActions.get(i));
                }
            }

            return actions;
        }

        /// <summary>
        /// True when every cost variable's current value is at least its cost amount, and true for
        /// an empty cost list. For example, cost a=10 with variable a at 9.5 gives false; at 10 it
        /// gives true.
        /// </summary>
        public virtual bool canDoActions(Entity entity = null)
        {
            List<CalcVarBase> costList = getCost();
            for (int i = 0; i < costList.Count; i++)
            {
                CalcVarBase cost = costList[i];
                if (TypeConvert.asFloat(GameContext.logicManager.getVariable(cost.getName())
                        .getValue()) < TypeConvert.asFloat(cost.getValue()))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Passes when the entity has no actorWork feature or that feature needs zero actors;
        /// otherwise every actor role must yield a worker and a passable path to the entity, and
        /// the first role that fails makes the result false.
        /// </summary>
        protected bool checkPath(GameEntity entity, Str workerRole = null)
        {
            ActorWorkFeature actorWorkFeature =
                (ActorWorkFeature)entity.getComponent<ActionCleanupComponent>(ActionCleanupComponent.TypeId).myGameObjectDescriptor.getFeature(
                    SystemStrings.str_actorWork);
            // A feature that needs no actors needs no path, so the check passes at once.
            if (actorWorkFeature != null && actorWorkFeature.getTotalActorsCount() == 0)
            {
                return true;
            }

            if (actorWorkFeature != null)
            {
                List<Str> actorRoles = actorWorkFeature.getActorRoles();
                for (int i = 0; i < actorRoles.Count; i++)
                {
                    // findPathTo also reports the worker feature it found; a null worker counts as
                    // failure even when a path was returned.
                    var path = WorkerBaseFeature.findPathTo(entity, out WorkerBaseFeature workerFeature, actorRoles[i]);
                    if (path == null || workerFeature == null || !WorkerBaseFeature.isPathPassable(path))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Sets trueSequence when the condition holds and falseSequence otherwise. The default
        /// condition holds when the entity's blackboard has an acceptedForWork entry or the cost
        /// can be paid. Calls made once the animator is no longer alive return without touching it.
        /// </summary>
        protected void updateHighlight(GameEntity entity, MeshAnimator animator, Str trueSequence,
                                                     Str falseSequence, ArrivalCondition condition = null)
        {
            if (!animator.isAlive())
            {
                return;
            }

            if (condition == null)
            {
                condition = () =>
                {
                    WorkState workComponent = entity.getComponent<WorkState>(WorkState.TypeId);
                    // && binds tighter than ||, so this reads as (work component present and
                    // accepted) || canDoActions().
                    return workComponent != null && workComponent.values.get(SystemStrings.str_acceptedForWork) != null ||
                           canDoActions();
                };
            }

            animator.setSequence(condition() ? trueSequence : falseSequence, SequenceSwitchType.Normal);
        }

        /// <summary>
        /// Checks and spends in one call; when the cost cannot be paid nothing is spent and false
        /// is returned.
        /// </summary>
        public bool canDoActionsAndSpend()
        {
            if (canDoActions())
            {
                spendCost();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Decrements each cost variable by its amount without checking the balance first, so
        /// callers check beforehand as canDoActionsAndSpend does. For example, cost a=10 with a at
        /// 25 leaves a at 15.
        /// </summary>
        public void spendCost()
        {
            List<CalcVarBase> costList = getCost();
            for (int i = 0; i < costList.Count; i++)
            {
                CalcVarBase cost = costList[i];
                GameContext.logicManager.getVariable(cost.getName())
                              .dec(TypeConvert.asFloat(cost.getValue()));
            }
        }

        /// <summary>
        /// Mirrors spendCost with inc. It returns what getCost yields now, which differs from what
        /// was spent if the filter or the cost variable changed in between.
        /// </summary>
        public void refundCost()
        {
            List<CalcVarBase> costList = getCost();
            for (int i = 0; i < costList.Count; i++)
            {
                CalcVarBase cost = costList[i];
                GameContext.logicManager.getVariable(cost.getName())
                              .inc(TypeConvert.asFloat(cost.getValue()));
            }
        }

        /// <summary>
        /// Runs all actions with processAllActions and then announces them with a DoActionsEvent.
        /// </summary>
        public virtual void doActions(GameEntity entity, ActionCallback completed = null)
        {
            if (completed == null)
            {
                // Substitutes a no-op callback so processAllActions always receives a non-null
                // completion.
                completed += () => { return; };
            }

            ActionBase.processAllActions(this, myActions, entity, completed);

            // Fired as soon as processAllActions returns, independently of when completed is
            // invoked.
            GameContext.eventBus.fireEvent(new DoActionsEvent(this, myActions, entity));
        }

        public bool hasActions()
        {
            return !myActions.isEmpty();
        }

        /// <summary>
        /// Wires the feature to one entity: refreshes cost and variable actions from level data,
        /// attaches the indicator, then walks "conditions" and sets up one trigger per entry. The
        /// entity needs an ActionCleanupComponent and a WorkState; each trigger registers its undo
        /// callback with this feature as owner, and unbind runs them through the component.
        /// </summary>
        public virtual void bind(GameEntity entity)
        {
            ActionCleanupComponent gameObjectDescriptorComponent = entity.getComponent<ActionCleanupComponent>(ActionCleanupComponent.TypeId);

            // Level data is applied only when a cost variable is configured; otherwise the cost
            // parsed in loadFromJson stays as it is.
            if (myCostVarName != Str.Empty)
            {
                updateCostFromVar();
            }

            updateChangeVariableActionsFromVar();

            if (!Str.isNullOrEmpty(myIndicator))
            {
                setupIndicator(entity, gameObjectDescriptorComponent);
            }

            // Shared by blackboard conditions, the unbind flag and timer storage below.
            WorkState blackboardComponent = entity.getComponent<WorkState>(WorkState.TypeId);

            ni.serialization.JsonSerializer.Array conds = myFeatureJson.getArray("conditions");
            if (conds != null)
            {
                // Every Condition created below is constructed with this block, and triggers
                // decide through checkAllConditions on their own Condition.
                ConditionBlock conditionBlock = new ConditionBlock();
                for (int i = 0; i < conds.size(); i++)
                {
                    ni.serialization.JsonSerializer condition = conds.getItem(i);
                    Str conditionType = condition.getStr("type");
                    // Blackboard conditions are tested once, at bind time, against the entity's
                    // WorkState: with op "!=" the stored string must differ from "value",
                    // otherwise it must equal it. A mismatch breaks out of the loop, so no later
                    // condition in the array is set up; a match moves on without creating a
                    // Condition.
                    if (conditionType == SystemStrings.str_blackboard)
                    {
                        Str var = condition.getStr("var");
                        // A missing or non-string entry gives null, and null never equals a
                        // string, so with the default op it breaks even against an empty "value".
                        string value = blackboardComponent.values.get(var) as string;
                        if (condition.getString("op", "") == "!=")
                        {
                            if (value == condition.getString("value", ""))
                            {
                                break;
                            }
                        }
                        else
                        {
                            if (value != condition.getString("value", ""))
                            {
                                break;
                            }
                        }

                        continue;
                    }

                    // Adds no trigger of its own: it only adds a Condition to the block that
                    // checks canDoActions without an entity.
                    if (conditionType == SystemStrings.str_isEnoughResources)
                    {
                        new Condition(conditionBlock, () =>
                        {
                            if (canDoActions())
                            {
                                return true;
                            }

                            return false;
                        }) {type = conditionType};
                    }
                    else if (conditionType == SystemStrings.str_checkPath)
                    {
                        Str targetRole = condition.getStr("targetRole");
                        Condition cond = new Condition(conditionBlock, () =>
                        {
                            List<GameEntity> entities =
                                GameContext.entityManager.getEntitiesWithRole(targetRole);
                            if (entities != null && entities.Count != 0 &&
                                WorkerBaseFeature.isPathPassable(WorkerBaseFeature.findPath(entities[0], entity)))
                            {
                                return true;
                            }

                            return false;
                        }) {type = conditionType};

                        // Declared before assignment so each listener can remove both; the null
                        // checks cover a call made before the second registration has returned.
                        IListenerHolder holderActionEvent = null;
                        IListenerHolder holderBindEvent = null;

                        holderActionEvent =
                            GameContext.eventBus.registerListener<ActionEvent>(evt =>
                            {
                                // Only these two action names trigger a re-check; once it passes,
                                // both listeners are removed, so this trigger runs the actions at
                                // most once per bind.
                                if (evt.ACTION == "SpotUnblocked" || evt.ACTION == "gameplay:started")
                                {
                                    if (cond.checkAllConditions())
                                    {
                                        if (holderActionEvent != null)
                                        {
                                            holderActionEvent.unlisten();
                                        }

                                        if (holderBindEvent != null)
                                        {
                                            holderBindEvent.unlisten();
                                        }

                                        doActions(entity);
                                    }
                                }
                            });

                        // Any entity bind event causes a re-check, whichever entity was bound.
                        holderBindEvent =
                            GameContext.eventBus.registerListener<EntityBindActionEvent>(evt =>
                            {
                                if (cond.checkAllConditions())
                                {
                                    if (holderActionEvent != null)
                                    {
                                        holderActionEvent.unlisten();
                                    }

                                    if (holderBindEvent != null)
                                    {
                                        holderBindEvent.unlisten();
                                    }

                                    doActions(entity);
                                }
                            });

                        // Marks the feature unbound and removes both listeners whether or not the
                        // trigger already fired.
                        gameObjectDescriptorComponent.addForCleanup(this, () =>
                        {
                            blackboardComponent.values.set(myUnbindKey, SystemStrings.str_unbinded);

                            holderActionEvent.unlisten();
                            holderBindEvent.unlisten();
                        });
                    }
                    else if (conditionType == SystemStrings.str_click)
                    {
                        // Requires a MeshAnimatorComponent; the collider is added so the mesh can
                        // receive clicks.
                        var interactivityComponent = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.TypeId);
                        MeshAnimator meshAnimator = interactivityComponent.getMeshAnimator();
                        meshAnimator.addCollider();
                        // Unlike the isEnoughResources and checkPath entries, this Condition is
                        // given no predicate.
                        Condition cond = new Condition(conditionBlock) {type = conditionType};

                        ActionCallback leftButtonClickListenerHolder = () =>
                        {
                            // Each click re-evaluates the block; the hook can turn the result
                            // either way, and EntityClickEvent is fired on every click whether or
                            // not actions ran.
                            bool checkState = cond.checkAllConditions();

                            bool finalCheckState = checkState;
                            if (myClickConditionHook != null)
                            {
                                finalCheckState = myClickConditionHook(entity, this, checkState);
                            }

                            if (finalCheckState)
                            {
                                doActions(entity);
                            }
                            GameContext.eventBus.fireEvent(new EntityClickEvent(entity));
                        };

                        meshAnimator.addLBClickListener(leftButtonClickListenerHolder);
                        // Besides removing the collider and click listener, this clears whatever
                        // right-button listener is set and forces the renderer to update.
                        gameObjectDescriptorComponent.addForCleanup(this, () =>
                        {
                            blackboardComponent.values.set(myUnbindKey, SystemStrings.str_unbinded);

                            meshAnimator.removeCollider();
                            meshAnimator.removeLBClickListener(leftButtonClickListenerHolder);
                            meshAnimator.setRBClickListener(null);
                            entity.getComponent<RendererComponent>(RendererComponent.TypeId).forceUpdate = true;
                        });
                    }
                    else if (conditionType == SystemStrings.str_hoverEnter ||
                             conditionType == SystemStrings.str_hoverEnterOnce)
                    {
                        var interactivityComponent = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.TypeId);
                        BaseObject meshAnimator = interactivityComponent.getMeshAnimator();
                        meshAnimator.addCollider();
                        Condition cond = new Condition(conditionBlock) {type = conditionType};

                        // Assigned null first so the lambda can refer to itself and remove itself
                        // for the once variant.
                        ActionCallback hoverDelegate = null;
                        hoverDelegate = () =>
                        {
                            // Announces the hover with the animator's name before the condition
                            // check, which is deferred to a job.
                            GameContext.eventBus.fireEvent(
                                new ActionEvent("hoverEnterCondition:" + meshAnimator.getName()));
                            // The check and the actions run in a job scheduled with delay 0 rather
                            // than inside the hover callback; the job is queued even when the once
                            // variant removes the delegate right after.
                            GameContext.gameplayJobManager.schedule(0,
                                                        () =>
                                                        {
                                                            if (cond.checkAllConditions())
                                                            {
                                                                doActions(entity);
                                                            }
                                                        },
                                                        "actions",
                                                        false);
                            // hoverEnterOnce stops listening after the first hover; the cleanup
                            // below still removes the delegate.
                            if (conditionType == SystemStrings.str_hoverEnterOnce)
                            {
                                meshAnimator.removeOnHoverEnterDelegate(hoverDelegate);
                            }
                        };

                        meshAnimator.addOnHoverEnterDelegate(hoverDelegate);
                        gameObjectDescriptorComponent.addForCleanup(this, () =>
                        {
                            blackboardComponent.values.set(myUnbindKey, SystemStrings.str_unbinded);

                            meshAnimator.removeOnHoverEnterDelegate(hoverDelegate);
                        });
                    }
                    else if (conditionType == SystemStrings.str_hoverLeave)
                    {
                        var interactivityComponent = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.TypeId);
                        BaseObject meshAnimator = interactivityComponent.getMeshAnimator();
                        meshAnimator.addCollider();
                        Condition cond = new Condition(conditionBlock) {type = conditionType};

                        // Same deferred check as hover enter, but no hover event is fired and
                        // there is no once variant.
                        ActionCallback hoverDelegate = () =>
                        {
                            GameContext.gameplayJobManager.schedule(0,
                                                                  () =>
                                                                  {
                                                                      if (cond.checkAllConditions())
                                                                      {
                                                                          doActions(entity);
                                                                      }
                                                                  },
                                                                  "actions",
                                                                  false);
                        };

                        meshAnimator.addOnHoverLeaveDelegate(hoverDelegate);
                        gameObjectDescriptorComponent.addForCleanup(this, () =>
                        {
                            blackboardComponent.values.set(myUnbindKey, SystemStrings.str_unbinded);

                            meshAnimator.removeOnHoverLeaveDelegate(hoverDelegate);
                        });
                    }
                    else if (conditionType == SystemStrings.str_timer)
                    {
                        // These settings are instance fields, so a feature with several timer
                        // conditions keeps those of the last one.
                        myTimerRepeatable = condition.getBool("repeat", false);

                        myTimerProgressBarCondition = condition.getStr("progressBarCondition");

                        string timeString = condition.getString("time", "");

                        // Time sources in priority order: a "$var" logic variable, then the level
                        // string named by customTime, then the plain "time" number. For example,
                        // "time": "$t" with t at 30 sets myTime to 30 and remembers t for getTime.
                        if (timeString.StartsWith("$"))
                        {
                            myTimeVarName = Str.create(timeString.Substring(1));
                            myTime = TypeConvert.asFloat(
                                GameContext.logicManager.getVariable(myTimeVarName).getValue());
                        }
                        else
                        {
                            Str customTimeVarName = condition.getStr("customTime");
                            if (!Str.isNullOrEmpty(customTimeVarName))
                            {
                                var customTime = LevelObject.getLevelObject().getLevelString(customTimeVarName);
                                // An empty level string falls back to the plain "time" value.
                                if (customTime != Str.Empty)
                                {
                                    myTime = NIMathUtils.ParseToFloat(customTime.ToString());
                                }
                                else
                                {
                                    myTime = condition.getFloat("time", 0.0f);
                                }
                            }
                            else
                            {
                                myTime = condition.getFloat("time", 0.0f);
                            }
                        }


                        myDeltaTime = condition.getInt("deltaTime", 0);
                        float currentTime = 0;
                        // With myTime 10, deltaTime 2 and coeff 1.5, randomNormal receives 8 and
                        // 12 and its result is scaled by 1.5; without a delta the duration is 1.5
                        // × 10 = 15. The (int) casts truncate, so a myTime of 10.7 gives bounds 8
                        // and 12 as well.
                        if (myDeltaTime != 0)
                        {
                            currentTime = myTimerCoeff * NIMathUtils.randomNormal((int)myTime - myDeltaTime,
                                (int)myTime + myDeltaTime);
                        }
                        else
                        {
                            currentTime = myTimerCoeff * myTime;
                        }


                        // Keyed by each checkpoint's "value"; two checkpoints with the same value
                        // make SortedDictionary.Add throw ArgumentException.
                        SortedDictionary<float, ActionCallback> timerCheckpoints =
                            new SortedDictionary<float, ActionCallback>();
                        ni.serialization.JsonSerializer.Array checkPointArray = condition.getArray("checkpoints");
                        if (checkPointArray != null)
                        {
                            for (int j = 0; j < checkPointArray.size(); j++)
                            {
                                ni.serialization.JsonSerializer checkPoint = checkPointArray.getItem(j);
                                BoolFlagSet<ActionBase> checkpointActions = new BoolFlagSet<ActionBase>(8);
                                float checkpointValue = checkPoint.getFloat("value", 0.0f);
                                ni.serialization.JsonSerializer.Array checkPointActionsJsonArray =
                                    checkPoint.getArray("actions");
                                if (checkPointActionsJsonArray != null)
                                {
                                    for (int k = 0; k < checkPointActionsJsonArray.size(); k++)
                                    {
                                        ni.serialization.JsonSerializer actionJson = checkPointActionsJsonArray.getItem(k);
                                        checkpointActions.add(ActionFabric.loadFromJson(actionJson));
                                    }
                                }

                                timerCheckpoints.Add(checkpointValue, () =>
                                {
                                    // Each checkpoint runs its own action set with a no-op
                                    // completion; it does not go through doActions, so no
                                    // DoActionsEvent is fired for it.
                                    ActionBase.processAllActions(this, checkpointActions, entity, () => { return; });
                                });
                            }
                        }

                        // On completion the main actions run; a non-repeatable timer then drops
                        // its map entry and progress bar, after which hasTimerTween is false.
                        createTimerTween(entity, currentTime, myTimerRepeatable, timerCheckpoints, () =>
                        {
                            doActions(entity);

                            if (!myTimerRepeatable)
                            {
                                removeTimer(blackboardComponent, myId, myStrWorkProgressBar);
                            }
                        });

                        // Marks the feature unbound and stops the timer together with its progress
                        // bar.
                        gameObjectDescriptorComponent.addForCleanup(this, () =>
                        {
                            blackboardComponent.values.set(myUnbindKey, SystemStrings.str_unbinded);
                            cancelTimerTween(entity);
                        });
                    }
                    else if (conditionType == SystemStrings.str_autorun)
                    {
                        // Runs the actions immediately during bind, without consulting the
                        // condition block.
                        doActions(entity);
                    }
                }
            }

            // Runs after the loop, including after a blackboard break, so a finished bind always
            // clears the unbound flag.
            blackboardComponent.values.remove(myUnbindKey);
        }

        /// <summary>
        /// Attaches the indicator animator as a part of the entity's base object and switches it
        /// between idle1 (condition holds) and idle0 from a repeating job and on two action events.
        /// The "help" type also fades the indicator in and out. The cleanup undoes all of this.
        /// </summary>
        protected void setupIndicator(GameEntity entity, ActionCleanupComponent gameObjectDescriptorComponent)
        {
            MeshAnimator indicator = (MeshAnimator)AnimatorRegistry.createFromResource(myIndicator);
            indicator.setSequence(SystemStrings.str_idle0);

            var levelComponent = entity.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId);
            BaseObject meshAnimator = levelComponent.getBaseObject();
            meshAnimator.addPart(SystemStrings.str_indicator, indicator, Vector3.zero, PartTypeEnum.indicator);

            ArrivalCondition condition = null;
            // "repair" indicators light up when the cost can be paid; every other type also
            // requires checkPath.
            if (myIndicatorType == SystemStrings.str_repair)
            {
                condition = () => { return canDoActions(entity); };
            }
            else
            {
                condition = () => { return canDoActions(entity) && checkPath(entity); };
            }

            IListenerHolder indicatorListener = GameContext.eventBus.registerListener<ActionEvent>(
                evt =>
                {
                    if (evt.ACTION.Equals("SpotUnblocked") || evt.ACTION.Equals("registerWorkerRole"))
                    {
                        updateHighlight(entity, indicator, SystemStrings.str_idle1, SystemStrings.str_idle0, condition);
                    }
                });

            // Repeating job (250, repeat true) that keeps the highlight current between events.
            ScheduledJob updateIndicatorJob = GameContext.gameplayJobManager.schedule(250,
                                                     () =>
                                                     {
                                                         updateHighlight(entity, indicator, SystemStrings.str_idle1, SystemStrings.str_idle0,
                                                                         condition);
                                                     },
                                                     "updateBuildingIndicator",
                                                     true);

            Tween showAndHideIndicatorTween = null;
            // The help indicator starts invisible, waits 5 to 8, fades in over 0.5, holds 1 to 4
            // and fades out over 0.5; both random lengths are picked once per bind.
            if (myIndicatorType == SystemStrings.str_help)
            {
                indicator.setAlpha(0);
                float showTime = 1.0f + UnityEngine.Random.value * 3.0f;
                float iddleTime = 5.0f + UnityEngine.Random.value * 3.0f;
                // The NumberTweens with empty update callbacks only add delays between the two
                // fades.
                showAndHideIndicatorTween = new TweenGroup(new Tween[]{
                    new NumberTween(iddleTime, 0.0f, 1.0f, null, value => {return;}, false),
                    TweenFactory.createInstance(indicator, true, 0.0f, 1.0f, 0.5f),

                    new NumberTween(showTime, 0.0f, 1.0f, null, value => {return;}, false),
                    TweenFactory.createInstance(indicator, true, 1.0f, 0.0f, 0.5f),
                        }, false).onCompleted(true);

                TweenManager.play(showAndHideIndicatorTween);
            }

            // Stops every source that touches the indicator (listener, fade tween, job) before
            // detaching it, and destroys it in a later job only if it is still alive.
            gameObjectDescriptorComponent.addForCleanup(this, () =>
            {
                if (indicatorListener != null)
                {
                    indicatorListener.unlisten();
                }

                if (showAndHideIndicatorTween != null)
                {
                    TweenManager.stop(showAndHideIndicatorTween);
                }


                GameContext.gameplayJobManager.cancel(updateIndicatorJob);

                meshAnimator.removePart(indicator);
                GameContext.gameplayJobManager.schedule(0, () =>
                {
                    if (indicator.isAlive())
                    {
                        indicator.destroy();
                    }

                    return;
                }
                    , "destroy indicator");
            });
        }

        /// <summary>
        /// A non-empty level string, for example "a=5", replaces the whole cost with a→5; when it
        /// is empty the default cost text is parsed again. When both are empty myCost is left
        /// unchanged, since Clear runs only once a source is found.
        /// </summary>
        public void updateCostFromVar()
        {
            Str costVarValue = LevelObject.getLevelObject().getLevelString(myCostVarName);
            if (costVarValue != Str.Empty)
            {
                myCost.Clear();
                var itemsStr = costVarValue.String.Split(';');
                foreach (var itemStr in itemsStr)
                {
                    var keyValueSplit = itemStr.Split('=');

                    myCost.Add(new CalcVarFloat(Str.create(keyValueSplit[0]), NIMathUtils.ParseToFloat(keyValueSplit[1]),
                                                0.0f, string.Empty));
                }

                return;
            }

            if (myDefaultCostStr != Str.Empty)
            {
                myCost.Clear();
                var itemsStr = myDefaultCostStr.String.Split(';');
                foreach (var itemStr in itemsStr)
                {
                    var keyValueSplit = itemStr.Split('=');

                    myCost.Add(new CalcVarFloat(Str.create(keyValueSplit[0]), NIMathUtils.ParseToFloat(keyValueSplit[1]),
                                                0.0f, string.Empty));
                }
            }
        }

        /// <summary>
        /// Lets change-variable actions that declare custom variables read them from the current
        /// level object; bind calls this each time so the values follow the level in play.
        /// </summary>
        public void updateChangeVariableActionsFromVar()
        {
            List<ActionBase> changeVariablesActions = getActionsByType(SystemStrings.str_changeVariables);
            for (int i = 0; i < changeVariablesActions.Count; i++)
            {
                ChangeVariablesAction changeVariablesAction = (ChangeVariablesAction)changeVariablesActions[i];
                if (changeVariablesAction.hasCustomVariable())
                {
                    changeVariablesAction.setCustomVariables(LevelObject.getLevelObject());
                }
            }
        }

        /// <summary>
        /// For "always" and "hover" this creates a pooled bar stored under myStrWorkProgressBar;
        /// "hover" starts it transparent and fades it on hover enter and leave in deferred jobs.
        /// Any other value, empty included, creates no bar, so updateProgressBar has nothing to
        /// update.
        /// </summary>
        private void setupTimerProgressBar(GameEntity entity, Str timerCondition)
        {
            var levelComponent = entity.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId);
            
            var gameObjectDescriptorComponent = entity.getComponent<ActionCleanupComponent>(ActionCleanupComponent.TypeId);
            var blackboardComponent = entity.getComponent<WorkState>(WorkState.TypeId);

            if (timerCondition.Equals(str_timerProgressBarAlways))
            {
                ProgressBarControl progressBar =
                    createProgressBar(entity, blackboardComponent, myStrWorkProgressBar);
                progressBar.setAlpha(1.0f);
            }
            else if (timerCondition.Equals(str_timerProgressBarHover))
            {
                ProgressBarControl progressBar =
                    createProgressBar(entity, blackboardComponent, myStrWorkProgressBar);
                progressBar.setAlpha(0.0f);

                BaseObject meshAnimator = levelComponent.getBaseObject();
                meshAnimator.addCollider();

                // Each handler first destroys the opposite fade tween so a fade-in and a fade-out
                // do not run at once.
                ActionCallback hoverEnterDelegate = () =>
                {
                    GameContext.gameplayJobManager.schedule(0,
                                () =>
                                {
                                    progressBar.getEntity()
                                               .destroyTweenFromTweenComponent(SystemStrings.str_tweenHideProgressBar);
                                    TweenManager.play(setupShowProgressBarTween(progressBar));
                                }, "show PBar");
                };
                meshAnimator.addOnHoverEnterDelegate(hoverEnterDelegate);
                ActionCallback hoverLeaveDelegate = () =>
                {
                    GameContext.gameplayJobManager.schedule(0,
                                () =>
                                {
                                    progressBar.getEntity()
                                               .destroyTweenFromTweenComponent(SystemStrings.str_tweenShowProgressBar);
                                    TweenManager.play(setupHideProgressBarTween(progressBar));
                                }, "hide PBar");
                };

                meshAnimator.addOnHoverLeaveDelegate(hoverLeaveDelegate);

                // Stops the fades and removes the hover delegates; the bar itself goes back to the
                // pool through removeTimer, not here.
                gameObjectDescriptorComponent.addForCleanup(this, () =>
                {
                    progressBar.getEntity().destroyTweenFromTweenComponent(SystemStrings.str_tweenHideProgressBar);
                    progressBar.getEntity().destroyTweenFromTweenComponent(SystemStrings.str_tweenShowProgressBar);
                    blackboardComponent.values.set(myUnbindKey, SystemStrings.str_unbinded);
                    meshAnimator.removeOnHoverEnterDelegate(hoverEnterDelegate);
                    meshAnimator.removeOnHoverLeaveDelegate(hoverLeaveDelegate);
                });
            }
        }

        /// <summary>
        /// Returns a 0.3-second eased fade of the bar's alpha to 1; a newly built tween is stored
        /// on the bar's entity under the show-tween key. It is stopped and restarted so each hover
        /// starts the fade anew.
        /// </summary>
        private Tween setupShowProgressBarTween(ProgressBarControl progressBar)
        {
            Tween tween = progressBar.getEntity().getTweenFromTweenComponent(SystemStrings.str_tweenHideProgressBar);
            if (tween == null)
            {
                tween = new NumberTween(0.3f,
                                       progressBar.getAlpha(),
                                       1.0f
                                       , SineEasing.easeInOut
                                       , value => { progressBar.setAlpha((float)value); }, true);

                progressBar.getEntity()
                           .addTweenToTweenComponent(SystemStrings.str_tweenShowProgressBar, tween, true);
            }

            TweenManager.stop(tween);
            tween.restart();

            return tween;
        }

        /// <summary>
        /// Returns a 0.3-second ease-out fade of the bar's alpha to 0; it is stored under the
        /// hide-tween key on first use and found there on later calls, then stopped and restarted.
        /// </summary>
        private Tween setupHideProgressBarTween(ProgressBarControl progressBar)
        {
            Tween tween = progressBar.getEntity().getTweenFromTweenComponent(SystemStrings.str_tweenHideProgressBar);
            if (tween == null)
            {
                tween = new NumberTween(0.3f,
                                       progressBar.getAlpha(),
                                       0.0f,
                                       SineEasing.easeOut, value =>
                                       {
                                           progressBar.setAlpha((float)value);
                                       }, true);
                progressBar.getEntity()
                           .addTweenToTweenComponent(SystemStrings.str_tweenHideProgressBar, tween, true);
            }

            TweenManager.stop(tween);
            tween.restart();

            return tween;
        }

        /// <summary>
        /// Deactivates the bar, returns it to the pool and removes its blackboard key; does nothing
        /// when there is no bar.
        /// </summary>
        private static void removeProgressBar(WorkState blackboardComponent,
                                              Str strWorkProgressBar)
        {
            ProgressBarControl progressBar =
                blackboardComponent.values.get(strWorkProgressBar) as ProgressBarControl;
            if (progressBar != null)
            {
                progressBar.setActive(false);
                ProgressBarControl.pushToPool(progressBar);
                blackboardComponent.values.remove(strWorkProgressBar);
            }
        }

        /// <summary>
        /// Called from the TimerTween update with the current value; does nothing when no bar
        /// exists, for example when the progress bar condition was neither "hover" nor "always".
        /// </summary>
        private static void updateProgressBar(WorkState blackboardComponent,
                                              float currentWorkPercentage,
                                              Str strWorkProgressBar)
        {
            ProgressBarControl progressBar =
                blackboardComponent.values.get(strWorkProgressBar) as ProgressBarControl;
            if (progressBar != null)
            {
                progressBar.setValue(currentWorkPercentage);
            }
        }

        /// <summary>
        /// Takes a bar from the pool, activates it, stores it on the blackboard and places it at
        /// the entity's x and y rounded by roundXdigits to two digits, with y raised by 0.08 and z
        /// fixed at 650.
        /// </summary>
        private static ProgressBarControl createProgressBar(GameEntity entity,
                                                            WorkState blackboardComponent,
                                                            Str strWorkProgressBar)
        {
            ProgressBarControl progressBar = ProgressBarControl.getFromPool("UnitWorkProgressBarControl");
            progressBar.setActive(true);

            blackboardComponent.values.set(strWorkProgressBar, progressBar);

            var spatialComponent = entity.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId);
            progressBar.transform.position = new Vector3(NIMathUtils.roundXdigits(spatialComponent.x, 2),
                NIMathUtils.roundXdigits(spatialComponent.y, 2) + 0.08f, 650f);
            return progressBar;
        }

        public bool isTimerRepeatable()
        {
            return myTimerRepeatable;
        }

        /// <summary>
        /// True while this feature's id has an entry in the entity's timer map; a non-repeatable
        /// timer loses it on completion.
        /// </summary>
        public bool hasTimerTween(GameEntity entity)
        {
            return getTimerTweenForFeature(entity.getComponent<WorkState>(WorkState.TypeId), myId) != null;
        }

        /// <summary>
        /// Starts the timer right away, stores it in the entity's timer map under myId and then
        /// sets up the progress bar, whose value the tween's update callback keeps current.
        /// </summary>
        protected void createTimerTween(GameEntity entity, float time, bool isRepeatable,
                                                      SortedDictionary<float, ActionCallback> timerCheckpoints,
                                                      ActionCallback tweenCompletedDelegate)
        {
            WorkState blackboardComponent = entity.getComponent<WorkState>(WorkState.TypeId);
            TimerTween tween =
                new TimerTween(time, (value) => { updateProgressBar(blackboardComponent, value, myStrWorkProgressBar); },
                               tweenCompletedDelegate, isRepeatable, timerCheckpoints);

            tween.start();

            addTimer(blackboardComponent, myId, tween);

            setupTimerProgressBar(entity, myTimerProgressBarCondition);
        }

        /// <summary>
        /// Stops the timer and removes its map entry and progress bar; does nothing when no timer
        /// is stored for this feature.
        /// </summary>
        public void cancelTimerTween(GameEntity entity)
        {
            WorkState blackboardComponent = entity.getComponent<WorkState>(WorkState.TypeId);
            var tweenTimer = getTimerTweenForFeature(blackboardComponent, myId);

            if (tweenTimer != null)
            {
                tweenTimer.stop();
                removeTimer(blackboardComponent, myId, myStrWorkProgressBar);
            }
        }

        /// <summary>
        /// Only acts when a timer exists: it cancels it, which removes the entry and bar, then
        /// starts the same tween object again, stores it back and builds a new bar. The duration
        /// therefore stays as computed in bind, with no new random draw or coefficient.
        /// </summary>
        public void restartTimerTween(GameEntity entity)
        {
            WorkState blackboardComponent = entity.getComponent<WorkState>(WorkState.TypeId);
            var tweenTimer = getTimerTweenForFeature(blackboardComponent, myId);
            if (tweenTimer != null)
            {
                cancelTimerTween(entity);
                tweenTimer.start();
                addTimer(blackboardComponent, myId, tweenTimer);

                setupTimerProgressBar(entity, myTimerProgressBarCondition);
            }
        }

        /// <summary>
        /// Unbinding is left to the entity's ActionCleanupComponent, which holds the callbacks that
        /// bind and setupIndicator registered for this feature.
        /// </summary>
        public virtual void unbind(GameEntity entity)
        {
            ActionCleanupComponent gameObjectDescriptorComponent =
                entity.getComponent<ActionCleanupComponent>(ActionCleanupComponent.TypeId);

            gameObjectDescriptorComponent.updateCleanupStateForFeature(this);
        }

        /// <summary>
        /// Creates the shared map on the entity's first timer and stores the tween under the given
        /// id.
        /// </summary>
        private void addTimer(WorkState blackboardComponent, int id, TimerTween job)
        {
            KeyedMap<int, TimerTween> dic = blackboardComponent.values.get(str_feature_timerTween) as KeyedMap<int, TimerTween>;

            if (dic == null)
            {
                dic = new KeyedMap<int, TimerTween>();
                blackboardComponent.values.set(str_feature_timerTween, dic);
            }

            dic.set(id, job);
        }

        /// <summary>
        /// Removes the progress bar first, then the map entry, and drops the whole map once it is
        /// empty, so later lookups find no map and return null.
        /// </summary>
        private static void removeTimer(WorkState blackboardComponent, int id,
                                        Str strWorkProgressBar)
        {
            removeProgressBar(blackboardComponent, strWorkProgressBar);

            KeyedMap<int, TimerTween> dic = blackboardComponent.values.get(str_feature_timerTween) as KeyedMap<int, TimerTween>;
            if (dic != null)
            {
                dic.remove(id);
                if (dic.Count == 0)
                {
                    blackboardComponent.values.remove(str_feature_timerTween);
                }
            }
        }


        /// <summary>
        /// Static so any caller with a WorkState and a feature id can look up that feature's timer;
        /// returns null when the entity has no timer map.
        /// </summary>
        public static TimerTween getTimerTweenForFeature(WorkState blackboardComponent, int id)
        {
            KeyedMap<int, TimerTween> dic = blackboardComponent.values.get(str_feature_timerTween) as KeyedMap<int, TimerTween>;
            if (dic != null)
            {
                return dic.get(id);
            }

            return null;
        }
    }
}
