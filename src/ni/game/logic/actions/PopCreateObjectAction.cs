/*
 * Data-driven game actions that are configured from JSON and run against a game entity, each
 * taking a completion callback. Most of them first call base processing, then finish at once on an
 * invalid entity, then gate their work on checkAllConditions. In every case they end by calling
 * complete directly or by passing it to a nested action, an animation finish or processAllActions.
 * They share state through the entity's WorkState values, which act as a keyed blackboard:
 * SendCharacter stores an arrival callback there, and other actions read target entities,
 * positions, spot lists and flags from it. Pooled mesh objects are popped and placed by one action
 * and returned to the pool by another.
 */
using System.Collections.Generic;
using a;
using App.Settings;
using Behaviours;
using C;
using e;
using LevelEditing;
using ni.animation.mesh;
using ni.game.based;
using ni.game.logic.features;
using ni.game.logic.workqueue;
using ni.game.spots;
using ni.game.units;
using ni.serialization;
using ni.utils;
using ni.utils.str;
using Synchronization;
using UnityEngine;
using ni.game.gameresources.events;

namespace ni.game.logic.actions {
    /// <summary>
    /// Pops a pooled mesh animator for the configured resource and places it on the level grid
    /// layer at a named dot of the acting entity. It then gives the new entity a WorkState and an
    /// interaction name and binds it to the entity manager. PushDestroyObjectAction undoes these
    /// steps and returns the animator to the pool.
    /// </summary>
    public class PopCreateObjectAction : ActionBase {
        /// <summary>
        /// Read from the JSON key "meshName" and used as the key into MeshAnimatorPool.
        /// </summary>
        private Str myResName;
        /// <summary>
        /// Name of the dot on the acting entity whose position becomes the new object's position.
        /// </summary>
        private Str myDot;

        /// <summary>
        /// Returns a fresh instance with no configuration copied; the fields are filled only by
        /// loadFromJson.
        /// </summary>
        public override ActionBase createInstance() {
            return new PopCreateObjectAction();
        }

        public override void loadFromJson(JsonSerializer actionJson) {
            base.loadFromJson(actionJson);
            myResName = actionJson.getStr("meshName");
            myDot = actionJson.getStr("dot");
        }

        public override void process(FeatureBase feature, GameEntity entity, ActionCallback complete) {
            base.process(feature, entity, complete);
            // An invalid entity ends the action at once, so the caller's chain goes on with
            // nothing created.
            if (!EntityUtils.isEntityValid(entity)) {
                complete();
                return;
            }
            if (checkAllConditions(entity)) {
                // The popped animator is put back on its default sequence before it is placed and
                // shown.
                MeshAnimator mesh = MeshAnimatorPool.popMeshAnimator(myResName);
                mesh.setSequence(mesh.getDefaultSequence());
                GameEntity meshEntity = mesh.getEntity();
                // All placement happens only when the popped entity carries a
                // MeshAnimatorComponent; otherwise the code falls through to the final complete.
                MeshAnimatorComponent vMesh = meshEntity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.TypeId);
                if (vMesh != null) {
                    MeshAnimator meshAnim = vMesh.getMeshAnimator();
                    meshAnim.drawGizmos(Color.red);
                    ((EELevelObject) LevelObject.getLevelObject()).getGridLayer()
                        .addChild(meshAnim, default);
                    TransformDataComponent2 transform = meshEntity.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId);
                    // The dot is resolved on the acting entity, not on the new object, so the
                    // object appears at a point of the entity that ran the action.
                    transform.setPosition(BlockerComponent.getDot(entity, myDot));
                    // The z offset is applied after setPosition and before recalcTransform, so the
                    // recalculated transform includes both the dot position and the 0.005 shift.
                    transform.z -= 0.005f;
                    transform.recalcTransform();
                    // The WorkState gives the new object its own blackboard;
                    // PushDestroyObjectAction deletes it again.
                    meshEntity.add(GameContext.engine
                        .createComponent<WorkState>());
                    
                    // myObjName comes from the base class. It is the same kind of name that
                    // SendAllCharacters compares against when filtering characters.
                    meshEntity.getComponent<InteractionComponent>(InteractionComponent.TypeId).setName(myObjName);
                    // Binding happens last, after position, WorkState and name are set, so the
                    // entity is fully configured when the manager receives it.
                    GameContext.entityManager.bindEntity(meshEntity);
                    complete();
                    return;
                }
            }
            complete();
        }
    }

    /// <summary>
    /// Reverses PopCreateObjectAction. It unbinds the entity from its object descriptor, deletes
    /// WorkState and ActionCleanupComponent, clears the interaction events and pushes the animator
    /// back into the pool.
    /// </summary>
    public class PushDestroyObjectAction : ActionBase {
        public override ActionBase createInstance() {
            return new PushDestroyObjectAction();
        }

        public override void process(FeatureBase feature, GameEntity entity, ActionCallback complete) {
            base.process(feature, entity, complete);
            if (!EntityUtils.isEntityValid(entity)) {
                complete();
                return;
            }
            if (checkAllConditions(entity)) {
                ActionCleanupComponent unit = entity.getComponent<ActionCleanupComponent>(ActionCleanupComponent.TypeId);
                // The descriptor is unbound only when both the cleanup component and its
                // descriptor exist; the component removals below run either way.
                if (unit != null && unit.myGameObjectDescriptor != null) {
                    unit.myGameObjectDescriptor.unbind(entity);
                }

                // The mesh component is read before the deletions, and its animator is what gets
                // pushed back at the end.
                MeshAnimatorComponent vMesh = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.TypeId);
                entity.del(typeof(WorkState));
                entity.del(typeof(ActionCleanupComponent));
                entity.getComponent<InteractionComponent>(InteractionComponent.TypeId).removeEvents();
                // The animator is pushed under its own name, so an animator popped for one
                // resource returns to that same pool key.
                MeshAnimatorPool.pushMeshAnimator(vMesh.getMeshAnimator().getName(), vMesh.getMeshAnimator());
            }
            complete();
        }
    }

    /// <summary>
    /// Requests work on an entity. It checks that workers of the feature's actor roles can reach
    /// the entity, then fires either a queue request or a can't-do event. Unless cancel is blocked,
    /// it arms a one-shot right-click that cancels the request.
    /// </summary>
    public class QueueForWorkAction : ActionBase {
        /// <summary>
        /// Read from "blockCancel"; when true, no right-click cancel listener is installed.
        /// </summary>
        private bool myBlockCancel;

        public override ActionBase createInstance() {
            return new QueueForWorkAction();
        }

        public override void loadFromJson(JsonSerializer actionJson) {
            base.loadFromJson(actionJson);
            myBlockCancel = actionJson.getBool("blockCancel");
        }

        public override void process(FeatureBase feature, GameEntity entityToWorkOn, ActionCallback complete) {
            base.process(feature, entityToWorkOn, complete);
            if (!EntityUtils.isEntityValid(entityToWorkOn)) {
                complete();
                return;
            }

            if (checkAllConditions(entityToWorkOn)) {
                // The cast requires the feature to be an ActorWorkFeature; any other feature type
                // throws here.
                ActorWorkFeature actorWorkFeature = (ActorWorkFeature) feature;
                // One request object is shared by the queue event, the can't-do event and the
                // cancel closure, so a cancel refers to exactly this request.
                AddEntityToQueueEvent workRequest = new AddEntityToQueueEvent(actorWorkFeature, entityToWorkOn);
                // Because || short-circuits, canDoActions is consulted only when the path check
                // passes. The path check itself may already have shown an impassable path.
                if (!isPathFree(actorWorkFeature, entityToWorkOn) || !feature.canDoActions())
                {
                    // On failure the action completes here, so no cancel listener is installed for
                    // a request that was never queued.
                    GameContext.eventBus.fireEvent<CantDoActionsEvent>(new CantDoActionsEvent(workRequest));
                    complete();
                    return;
                }
                else
                {
                    GameContext.eventBus.fireEvent<AddEntityToQueueEvent>(workRequest);
                }

                if (!myBlockCancel) {
                    TransformDataComponent2 vTransform = entityToWorkOn.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId);
                    BaseObject mesh = vTransform.getBaseObject();
                    // The collider is added to the entity's base object before the right-click
                    // listener is registered on it.
                    mesh.addCollider();
                    // The listener fires the cancel event, forwards "RbuttonClick" to the
                    // interaction component if present, and then clears itself, so a second click
                    // does nothing.
                    mesh.setRBClickListener(delegate() {
                        GameContext.eventBus.fireEvent(new CancelWorkOnItemEvent(
                            entityToWorkOn, workRequest
                        ));
                        InteractionComponent vMesh = entityToWorkOn.getComponent<InteractionComponent>(InteractionComponent.TypeId);
                        if (vMesh != null) {
                            vMesh.fireEvent("RbuttonClick");
                        }
                        mesh.setRBClickListener(null);
                    });
                }
            }
            complete();
        }

        /// <summary>
        /// Walks the feature's actor roles in order and skips roles whose descriptor ignores spots.
        /// It returns false at the first role whose path to the entity is missing, lacks a worker
        /// or is not passable. An empty role list, or roles that all ignore spots, yields true.
        /// </summary>
        public bool isPathFree(ActorWorkFeature feature, GameEntity entityToWorkOn) {
            List<Str> roles = feature.getActorRoles();
            for (int i = 0; i < roles.Count; i++) {
                if (!GameContext.entityManager.getDescriptor(roles[i])
                        .isIgnoreSpots()) {
                    WorkerBaseFeature _;
                    // The out argument receives the worker found for this role; a null worker
                    // counts as a failure below.
                    var path = WorkerBaseFeature.findPathTo(entityToWorkOn, out _, roles[i], feature.searchPathToDot);
                    List<GameEntity> performers = null;
                    // performers stays null when an earlier part of the condition already failed,
                    // because isPathPassable is then never called; the check below handles that
                    // null.
                    if (path == null || _ == null || !WorkerBaseFeature.isPathPassable(path, out performers))
                    {
                        // A path blocked only by the work target itself counts as free. For
                        // example, performers = [entityToWorkOn] returns true, while
                        // [entityToWorkOn, other] shows the path and returns false.
                        if (performers != null && performers.Count == 1 && performers[0] == entityToWorkOn)
                        {
                            return true;
                        }
                        WorkerBaseFeature.showImpassablePath(path, _);
                        return false;
                    }
                }
            }

            return true;
        }
    }

    /// <summary>
    /// Holds nested actions loaded from "actions", picks one by a random roll and hands it the
    /// completion callback.
    /// </summary>
    public class RandomAction : ActionBase {
        private readonly BoolFlagSet<ActionBase> myActions = new BoolFlagSet<ActionBase>(8);

        public override ActionBase createInstance() {
            return new RandomAction();
        }

        public override void loadFromJson(JsonSerializer actionJson) {
            base.loadFromJson(actionJson);
            JsonSerializer.Array actionsJson = actionJson.getArray("actions");
            if (actionsJson != null) {
                for (int i = 0; i < actionsJson.size(); i++) {
                    JsonSerializer jsonSerializer = actionsJson.getItem(i);
                    // ActionFabric builds each nested action from its JSON item, so any registered
                    // action type can be one of the choices.
                    myActions.add(ActionFabric.loadFromJson(jsonSerializer));
                }
            }
        }

        public override void process(FeatureBase feature, GameEntity entity, ActionCallback complete) {
            base.process(feature, entity, complete);
            if (checkAllConditions(entity)) {
                // The bounds passed are 0 and size minus one; with three nested actions the call
                // is randomNormal(0, 2), and the roll is used directly as an index.
                int roll = ni.utils.math.NIMathUtils.randomNormal(0, myActions.size() - 1);

                // The chosen action now owns complete, and the return keeps this method from
                // calling it a second time.
                myActions.get(roll).process(feature, entity, complete);
                return;
            }
            // When conditions fail, no nested action runs and the action completes on its own.
            complete();
        }
    }

    /// <summary>
    /// Removes a label from the acting entity, or from an entity stored in the acting entity's
    /// blackboard.
    /// </summary>
    public class RemoveLabelAction : ActionBase {
        private Str myVar;
        private Str myActionTarget;
        private Str myLabel;

        public override ActionBase createInstance() {
            return new RemoveLabelAction();
        }

        public override void loadFromJson(JsonSerializer actionJson) {
            base.loadFromJson(actionJson);
            myVar = actionJson.getStr("var");
            myActionTarget = actionJson.getStr("actionTarget");
            myLabel = actionJson.getStr("label");
        }

        public override void process(FeatureBase feature, GameEntity entity, ActionCallback complete) {
            base.process(feature, entity, complete);
            if (!EntityUtils.isEntityValid(entity)) {
                complete();
                return;
            }
            if (checkAllConditions(entity)) {
                GameEntity targetEntity = null;
                // In byVar mode the target is read from the actor's WorkState under var; any other
                // actionTarget value means the actor itself.
                if (myActionTarget == SystemStrings.str_byVar) {
                    WorkState blackboard = entity.getComponent<WorkState>(WorkState.TypeId);
                    if (blackboard != null) {
                        // The as-cast turns a missing value or a non-entity value into null, so
                        // nothing is removed in that case.
                        targetEntity = blackboard.values.get(myVar) as GameEntity;
                    }
                } else {
                    targetEntity = entity;
                }

                if (targetEntity != null) {
                    // Labels live on the EntityRegistry component; an entity without it is left
                    // unchanged.
                    EntityRegistry labels = targetEntity.getComponent<EntityRegistry>(EntityRegistry.TypeId);
                    if (labels != null) {
                        labels.rmLabel(myLabel);
                    }
                }
            }

            complete();
        }
    }

    /// <summary>
    /// Turns an entity stored in the actor's blackboard toward a named dot on the actor.
    /// </summary>
    public class RotateBlackboardObjectToTargetDotAction : ActionBase {
        private Str myVar;
        private Str myDot;

        public override ActionBase createInstance() {
            return new RotateBlackboardObjectToTargetDotAction();
        }

        public override void loadFromJson(JsonSerializer actionJson) {
            base.loadFromJson(actionJson);
            myVar = actionJson.getStr("var");
            myDot = actionJson.getStr("dot");
        }

        public override void process(FeatureBase feature, GameEntity entity, ActionCallback complete) {
            base.process(feature, entity, complete);
            if (!EntityUtils.isEntityValid(entity)) {
                complete();
                return;
            }
            if (checkAllConditions(entity)) {
                WorkState blackboard = entity.getComponent<WorkState>(WorkState.TypeId);
                if (blackboard != null) {
                    GameEntity varEntity = blackboard.values.get(myVar) as GameEntity;
                    // Nothing rotates when the variable holds no entity or when the dot name is
                    // empty.
                    if (varEntity != null && !Str.isNullOrEmpty(myDot)) {
                        EntityUtils.rotateEntityToPoint(varEntity, BlockerComponent.getDot(entity, myDot));
                    }
                }
            }

            complete();
        }
    }

    /// <summary>
    /// Sends every entity with the character role, optionally filtered by interaction name, to
    /// follow the first entity of the target role. Each one gets a fresh idle AI, a run or
    /// configured animation, and an optional speed override.
    /// </summary>
    public class SendAllCharacters : ActionBase
    {
        private Str myCharacterRole;
        private Str myCharacterSequence;
        private Str myTargetRole;
        /// <summary>
        /// Set from the return value of _getFloat for "speed", which also fills mySpeed through its
        /// out argument.
        /// </summary>
        private bool isSpeedChanged;
        private float mySpeed;

        public override ActionBase createInstance()
        {
            return new SendAllCharacters();
        }

        public override void loadFromJson(JsonSerializer actionJson)
        {
            base.loadFromJson(actionJson);
            myCharacterRole = actionJson.getStr("characterRole");
            myCharacterSequence = actionJson.getStr("characterSequence");
            myTargetRole = actionJson.getStr("targetRole");
            isSpeedChanged = actionJson._getFloat("speed", out mySpeed);
        }

        public override void process(FeatureBase feature, GameEntity entity, ActionCallback complete)
        {
            base.process(feature, entity, complete);
            if (checkAllConditions(entity))
            {
                List<GameEntity> targets = GameContext.entityManager.getEntitiesWithRole(myTargetRole);
                if (targets == null || targets.Count == 0)
                {
                    complete();
                    return;
                }
                // When several entities share the target role, only the first is followed.
                Entity target = targets[0];

                List<GameEntity> characters = GameContext.entityManager.getEntitiesWithRole(myCharacterRole);
                if (characters == null || characters.Count == 0)
                {
                    complete();
                    return;
                }

                for (int i = 0; i < characters.Count; i++)
                {
                    GameEntity character = characters[i];

                    InteractionComponent componentVMesh = character.getComponent<InteractionComponent>(InteractionComponent.TypeId);
                    // An empty myObjName disables filtering; otherwise only characters whose
                    // interaction name equals it exactly are sent.
                    if (Str.isNullOrEmpty(myObjName) ||
                        componentVMesh.getName() == myObjName)
                    {
                        UnitsManager.sendCharacterToFollowTarget(character, target);
                        BlackboardState componentAi = character.getComponent<BlackboardState>(BlackboardState.TypeId);
                        // A new Blackboard replaces the previous one, so any earlier AI state of
                        // the character is dropped before the idle tree is set as root.
                        componentAi.blackboard = new ni.ai.b3.Blackboard(character);
                        componentAi.blackboard.setRootTask(ni.ai.b3.AIEngine.getBTree(SystemStrings.str_idle));
                        MeshAnimatorComponent vMesh = character.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.TypeId);
                        if (Str.isNullOrEmpty(myCharacterSequence))
                        {
                            // Without a configured sequence, the character plays str_run0.
                            vMesh.getMeshAnimator().setSequence(SystemStrings.str_run0);
                        }
                        else
                        {
                            vMesh.getMeshAnimator().setSequence(myCharacterSequence);
                        }

                        if (isSpeedChanged)
                        {
                            // character is declared inside the loop body, so each closure captures
                            // its own character. The provider is evaluated later: it returns 0
                            // while that character's WorkState has a non-null disableMoving or
                            // acceptedForWork entry, and mySpeed otherwise.
                            character.getComponent<MoveSpeedComponent>(MoveSpeedComponent.TypeId).speedProvider = delegate()
                            {
                                WorkState blackboard = character.getComponent<WorkState>(WorkState.TypeId);
                                if (blackboard != null
                                    && (
                                        blackboard.values.get(SystemStrings.str_disableMoving) != null
                                        || blackboard.values.get(SystemStrings.str_acceptedForWork) != null
                                    )) {
                                    return 0f;
                                }
                                return mySpeed;
                            };
                        }
                    }
                }
            }
            complete();
        }
    }

    /// <summary>
    /// Sends one character to a target found by role or label, falling back to alternatives. It
    /// chooses the target by shortest passable path or at random among passable ones, and moves the
    /// character by one of three modes. It then installs the path-following AI, stores the arrival
    /// actions in WorkState, sets animation and speed, and announces the send with an event.
    /// </summary>
    public class SendCharacter : ActionBase {
        private Str myCharacterSequence;
        private Str myTarget;
        private Str myAlternative;
        private Str mySearchBy;
        private Str myTargetDot;
        private Str myAlternativeDot;
        /// <summary>
        /// Actions run when the character reaches its place, loaded from the str_actionsAtPlace
        /// key.
        /// </summary>
        private BoolFlagSet<ActionBase> myActions = new BoolFlagSet<ActionBase>(8);
        private bool isSpeedChanged;
        private bool myIgnoreSpots;
        /// <summary>
        /// These initialisers hold only until loadFromJson runs; it reads closestPath with a
        /// default of true and sendToFreeDot through getBool without an explicit default.
        /// </summary>
        private bool isClosestPath = true;
        private bool sendToFreeDot = true;
        private bool blockOrientation;
        private float mySpeed;

        public override ActionBase createInstance() {
            return new SendCharacter();
        }

        public override void loadFromJson(JsonSerializer actionJson) {
            base.loadFromJson(actionJson);
            myCharacterSequence = actionJson.getStr("characterSequence");
            myTarget = actionJson.getStr("target");
            myAlternative = actionJson.getStr("alternative");
            // searchBy defaults to role lookup; label is the only other mode that process accepts.
            mySearchBy = actionJson.getStr("searchBy", SystemStrings.str_role);
            myTargetDot = actionJson.getStr("targetDot");
            myAlternativeDot = actionJson.getStr("alternativeDot");
            myIgnoreSpots = actionJson.getBool("ignoreSpots");
            sendToFreeDot = actionJson.getBool("sendToFreeDot");
            isSpeedChanged = actionJson._getFloat("speed", out mySpeed);
            isClosestPath = actionJson.getBool("closestPath", true);
            blockOrientation = actionJson.getBool("blockOrientation");
            JsonSerializer.Array actionsJson = actionJson.getArray(SystemStrings.str_actionsAtPlace.String);
            if (actionsJson != null) {
                for (int i = 0; i < actionsJson.size(); i++) {
                    JsonSerializer jsonSerializer = actionsJson.getItem(i);
                    myActions.add(ActionFabric.loadFromJson(jsonSerializer));
                }
            }
        }

        public override void process(FeatureBase feature, GameEntity entity, ActionCallback complete) {
            base.process(feature, entity, complete);
            if (!EntityUtils.isEntityValid(entity))
            {
                complete();
                return;
            }
            if (checkAllConditions(entity)) {
                List<GameEntity> targets;
                List<GameEntity> alternatives;
                // A per-run copy, so switching to the alternative dot never changes the configured
                // myTargetDot.
                Str targetDot = myTargetDot;
                if (mySearchBy==SystemStrings.str_role) {
                    targets = GameContext.entityManager.getEntitiesWithRole(myTarget);
                    alternatives = GameContext.entityManager.getEntitiesWithRole(myAlternative);
                }
                else if (mySearchBy == SystemStrings.str_label) {
                    targets = EntityRegistry.entitiesForLabel(myTarget);
                    alternatives = EntityRegistry.entitiesForLabel(myAlternative);
                } else {
                    complete();
                    return;
                }
                if (targets == null || targets.Count == 0) {
                    if (alternatives == null || alternatives.Count == 0) {
                        complete();
                        return;
                    }
                    // When no primary target is found, the alternative dot replaces the target dot
                    // for this run only.
                    targetDot = myAlternativeDot;
                    targets = alternatives;
                }

                GameEntity target = null;
                // The shortest-path search first covers targets and then, if none is reachable,
                // covers alternatives. The alternative dot is used only when an alternative wins.
                if (isClosestPath)
                {
                    target = getEntityWithShortestPath(entity, targets);
                    if (target == null && alternatives != null && alternatives.Count > 0)
                    {
                        target = getEntityWithShortestPath(entity, alternatives);
                        if (target != null) targetDot = myAlternativeDot;
                    }
                }
                else
                {
                    // The random mode first filters to targets with a passable path and then draws
                    // an index over that filtered list.
                    var filteredTargets = getTargetsWithUnblockedPath(entity, targets);
                    if (filteredTargets.Count == 0 && alternatives != null && alternatives.Count > 0)
                    {
                        filteredTargets = getTargetsWithUnblockedPath(entity, alternatives);
                        // The alternative dot is switched in only when an alternative is chosen.
                        if (filteredTargets.Count > 0) targetDot = myAlternativeDot;
                    }

                    if (filteredTargets.Count > 0)
                    {
                        var roll = ni.utils.math.NIMathUtils.randomNormal(0, filteredTargets.Count - 1);

                        target = filteredTargets[roll];
                    }
                }

                if (target == null)
                {
                    // With no reachable choice, the first target is used anyway, together with
                    // whatever targetDot is set at this point. For example, unreachable primaries
                    // and alternatives give primary targets[0] with myTargetDot.
                    target = targets[0];
                }

                if (blockOrientation)
                {
                    // With blockOrientation set, the CameraComponent is deleted from the moving
                    // entity before it is sent.
                    entity.del(typeof(CameraComponent));
                }

                if (myIgnoreSpots)
                {
                    // Spot routing is bypassed and a single-waypoint path straight to the dot is
                    // built instead.
                    sendIgnoringSpots(entity, target, targetDot);
                }
                else if (sendToFreeDot)
                {
                    // The target's BlockerComponent lists dots for the dot name. The first one not
                    // busy is chosen, the character is sent to it and it is marked occupied. If
                    // every dot is busy, nobody is sent, but the AI, animation and speed setup
                    // below still runs.
                    List<Dot> dots = new List<Dot>();
                    var actorFeature = target.getComponent<BlockerComponent>(BlockerComponent.TypeId);
                    actorFeature.getDotsByPos(targetDot, dots);

                    for (int i = 0; i < dots.Count; i++)
                    {
                        if (!actorFeature.isDotBusy(dots[i].myId))
                        {
                            UnitsManager.sendCharacterToFollowTarget(entity, target, targetDot, dots[i]);
                            actorFeature.occupyDot(dots[i].myId);
                            break;
                        }
                    }                    
                }
                else {
                    UnitsManager.sendCharacterToFollowTarget(entity, target, targetDot);
                }

                // A fresh blackboard with the path-following tree replaces the previous AI for
                // every movement mode.
                BlackboardState ai = entity.getComponent<BlackboardState>(BlackboardState.TypeId);
                ai.blackboard = new ni.ai.b3.Blackboard(entity);

                ai.blackboard.setRootTask(ni.ai.b3.AIEngine.getBTree(SystemStrings.str_pathFollowing));
                WorkState blackboard = entity.getComponent<WorkState>(WorkState.TypeId);
                // ActionsAtPlace captures the feature and the arrival actions. The stored callback
                // runs them later on this entity with an empty completion, so arrival actions
                // never report back. The entity must have a WorkState here, because its values are
                // written without a null check.
                ActionsAtPlace actionsAtPlace = new ActionsAtPlace(feature, myActions);
                ActionCallback actionAtPlace = delegate {
                    processAllActions(actionsAtPlace.Feature, actionsAtPlace.Actions, entity, delegate {
                    });
                };
                blackboard.values.set(SystemStrings.str_actionsAtPlace, actionAtPlace);

                MeshAnimatorComponent vMesh = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.TypeId);
                if (Str.isNullOrEmpty(myCharacterSequence)) {
                    vMesh.getMeshAnimator().setSequence(SystemStrings.str_run0);
                }
                else
                {
                    // A configured sequence is switched with Force, while the default run sequence
                    // uses setSequence's default switching.
                    vMesh.getMeshAnimator().setSequence(myCharacterSequence, SequenceSwitchType.Force);
                }

                if (isSpeedChanged)
                {
                    // Unlike SendAllCharacters, this override returns mySpeed without checking any
                    // blackboard flags.
                    entity.getComponent<MoveSpeedComponent>(MoveSpeedComponent.TypeId).speedProvider = delegate()
                    {
                        return mySpeed;
                    };
                }

                // Listeners receive the moved entity, the chosen target and this action instance.
                GameContext.eventBus.fireEvent(new SendCharacterActionEvent(entity, target, this));
            }
            // Completion does not wait for arrival; work at the destination runs through the
            // callback stored in WorkState.
            complete();
        }

        /// <summary>
        /// Resolves the dot position, from a Dot object if given and otherwise by name; every call
        /// in this class passes only the name. It makes sure the character has a
        /// PathFollowerComponent, then resets it, marks it myIgnore and appends one waypoint.
        /// </summary>
        private void sendIgnoringSpots(Entity character, Entity target, Str dotName, Dot dot = null)
        {
            Vector3 position;
            if (dot != null)
            {
                position = BlockerComponent.getDot(target, dot);
            }
            else
            {
                position = BlockerComponent.getDot(target, dotName);
            }

            PathFollowerComponent component = character.getComponent<PathFollowerComponent>(PathFollowerComponent.TypeId);
            if (component == null)
            {
                // A PathFollowerComponent is created through the engine and attached when the
                // character lacks one.
                component = character.add<PathFollowerComponent>(GameContext.engine
                    .createComponent<PathFollowerComponent>());
            }

            // reset runs before the single waypoint is added, and the waypoint sits 0.01 lower in
            // z than the dot.
            component.reset();
            component.myIgnore = true;
            component.myPath.Add(new Vector3(position.x, position.y, position.z - 0.01f));
        }

        /// <summary>
        /// Returns the targets with a passable path, in their original order; an empty result means
        /// none can be reached.
        /// </summary>
        private List<GameEntity> getTargetsWithUnblockedPath(GameEntity entity, List<GameEntity> targets)
        {
            List<GameEntity> unblockedPathTargets = new List<GameEntity>();
            for (int i=0;i<targets.Count;i++)
            {
                if (WorkerBaseFeature.isPathPassable(WorkerBaseFeature.findPath(entity, targets[i])))
                {
                    unblockedPathTargets.Add(targets[i]);
                }
            }

            return unblockedPathTargets;
        }

        /// <summary>
        /// Measures each path by its node count and keeps the smallest passable one. The strict
        /// comparison keeps the earliest target on ties, so counts 5, 3, 3 pick the second. It
        /// returns null for an empty list or when no path is passable.
        /// </summary>
        public static GameEntity getEntityWithShortestPath(GameEntity entity, List<GameEntity> targets)
        {
            int minPathLength = int.MaxValue; 
            GameEntity closestTarget = null;
            for (int i = 0; i < targets.Count; i++)
            {
                List<ni.algo.graph.Node<SpotNode>> path 
                    = WorkerBaseFeature.findPath(entity, targets[i]);
                if (WorkerBaseFeature.isPathPassable(path))
                {
                    if (minPathLength > path.Count)
                    {
                        minPathLength = path.Count;
                        closestTarget = targets[i];
                    }
                }
            }

            return closestTarget;
        }
    }

    /// <summary>
    /// Pairs a feature with its arrival actions so the callback stored by SendCharacter can run
    /// them later.
    /// </summary>
    public class ActionsAtPlace {
        private FeatureBase myFeature;
        private BoolFlagSet<ActionBase> myActions;

        public ActionsAtPlace(FeatureBase myFeature, BoolFlagSet<ActionBase> myActions) {
            this.myFeature = myFeature;
            this.myActions = myActions;
        }

        public BoolFlagSet<ActionBase> Actions => myActions;

        public FeatureBase Feature => myFeature;
    }

    /// <summary>
    /// Raised by SendCharacter after a character has been sent; the fields are readonly and set
    /// only in the constructor.
    /// </summary>
    public class SendCharacterActionEvent : ni.events.AbstractEvent {
        public readonly Entity myEntity;
        public readonly Entity myTarget;
        public readonly SendCharacter myAction;

        public SendCharacterActionEvent(Entity entity, Entity target, SendCharacter action) {
            myEntity = entity;
            myTarget = target;
            myAction = action;
        }
    }

    /// <summary>
    /// Shows or hides the entity according to a flag fixed at construction; there is no JSON
    /// setting for it.
    /// </summary>
    public class ShowHideAction : ActionBase {
        private bool myShow;

        public ShowHideAction(bool show) {
            myShow = show;
        }

        /// <summary>
        /// The flag is copied into the new instance, so clones keep show or hide.
        /// </summary>
        public override ActionBase createInstance() {
            return new ShowHideAction(myShow);
        }

        public override void process(FeatureBase feature, GameEntity entity, ActionCallback complete) {
            base.process(feature, entity, complete);
            if (!EntityUtils.isEntityValid(entity))
            {
                complete();
                return;
            }
            if (checkAllConditions(entity)) {
                EntityUtils.showEntity(myShow, entity);
            }
            complete();
        }
    }

    /// <summary>
    /// Carries an entity and whether it is being shown; unlike SendCharacterActionEvent, its fields
    /// are writable.
    /// </summary>
    public class EntityShowHideEvent : ni.events.AbstractEvent {
        public Entity myEntity;
        public bool myIsShow;

        public EntityShowHideEvent(Entity entity, bool isShow) {
            myEntity = entity;
            myIsShow = isShow;
        }
    }

    /// <summary>
    /// Spends the feature's cost and reports the spent resources at the entity's world position.
    /// Unlike the other actions, it runs no base processing, entity validity check or condition
    /// check.
    /// </summary>
    public class SpendCostAction : ActionBase {
        public override ActionBase createInstance() {
            return new SpendCostAction();
        }

        public override void process(FeatureBase feature, GameEntity entity, ActionCallback complete) {
            // The cost is spent first and then read through getCost for the event; the event is
            // fired only when that list has entries.
            feature.spendCost();
            TransformDataComponent2 transform = entity.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId);
            List<ni.utils.calc.CalcVarBase> resourcesSpent = feature.getCost();
            if (resourcesSpent.Count > 0) {
                GameContext.eventBus.fireEvent(new ResourcesRemovedEvent(
                    resourcesSpent, transform.getBaseObject()
                        .transform.position));
            }

            complete();
        }
    }

    /// <summary>
    /// Either completes the entity's AnimationFinalizer at once, in play mode, or finishes the
    /// current animation, in stop mode. Stop mode can first set an out-sequence length scaled by a
    /// speed coefficient.
    /// </summary>
    public class StopMeshAnimator : ActionBase {
        /// <summary>
        /// Literal length, used only when outLength was not given as a variable.
        /// </summary>
        private int myOutLength;
        private Str myOutLengthVarName;
        private bool myIsPlay;
        private Str mySpeedCoeff;

        public override ActionBase createInstance() {
            return new StopMeshAnimator();
        }

        public override void loadFromJson(JsonSerializer actionJson) {
            base.loadFromJson(actionJson);
            string outLengthVarName = actionJson.getString("outLength");
            // A value like "$name" stores "name" and is resolved through logicManager each time
            // the action runs; any other value is read again as an int literal.
            if (outLengthVarName.StartsWith("$")) {
                myOutLengthVarName = Str.create(outLengthVarName.Substring(1));
            }
            else
            {
                myOutLength = actionJson.getInt("outLength");
            }

            // The action name from the JSON decides the mode: only str_stopMeshAnimator selects
            // stop, and every other action name selects play.
            if (actionJson.getStr("action") == SystemStrings.str_stopMeshAnimator) {
                myIsPlay = false;
            } else {
                myIsPlay = true;
            }

            // Without a speedCoeff, the length is used unscaled.
            mySpeedCoeff = actionJson.getStr("speedCoeff", SystemStrings.str_none);
        }

        private int getOutLength() {
            if (!Str.isNullOrEmpty(myOutLengthVarName)) {
                return GameContext.logicManager.getVariableValueAsInt(myOutLengthVarName);
            }

            return myOutLength;
        }

        public override void process(FeatureBase feature, GameEntity entity, ActionCallback complete) {
            base.process(feature, entity, complete);
            if (!EntityUtils.isEntityValid(entity)) {
                complete();
                return;
            }
            if (checkAllConditions(entity)) {
                AnimationFinalizer anim = entity.getComponent<AnimationFinalizer>(AnimationFinalizer.TypeId);
                // Play mode completes the finalizer and the action at once, skipping the
                // out-length handling.
                if (myIsPlay) {
                    anim.Complete();
                    complete();
                    return;
                }

                int length = getOutLength();
                // A length of 0 leaves the out-sequence length unchanged.
                if (length != 0) {
                    MeshAnimatorComponent vMesh = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.TypeId);
                    MeshAnimator animator = vMesh.getMeshAnimator();
                    // An unrecognised speedCoeff sets no out length at all.
                    if (mySpeedCoeff == SystemStrings.str_none) {
                        animator.setOutSequenceLength(vMesh.getMeshAnimator().getCurrentSequenceName(), length
                        );
                    }
                    else
                    if (mySpeedCoeff == SystemStrings.str_worker) {
                        // The product is truncated by the int cast; for example, length 20 with a
                        // coefficient of 1.5 gives 30, and with 1.23 gives 24.
                        animator.setOutSequenceLength(vMesh.getMeshAnimator().getCurrentSequenceName(), (int)(length * EELevelObject.myWorkerJobSpeedCoeff)
                        );
                    } else
                    if (mySpeedCoeff == SystemStrings.str_character)
                    {
                        animator.setOutSequenceLength(vMesh.getMeshAnimator().getCurrentSequenceName(), 
                            (int)(length * EELevelObject.myCharacterJobSpeedCoeff)
                        );
                    }
                }
                
                // Completion waits for Finish to call back, and the return keeps complete from
                // also running below.
                anim.Finish(delegate {
                    complete();
                }, SequenceSwitchType.Del);

                return;
            }

            complete();
        }
    }

    /// <summary>
    /// Moves an entity instantly, either to a dot on the first target found by role or label, or to
    /// a position stored in its blackboard.
    /// </summary>
    public class TeleportAction : ActionBase {
        private Str myTarget;
        private Str mySearchBy;
        private Str myTargetDot;

        private Str myBlackboardKey;
        public override ActionBase createInstance() {
            return new TeleportAction();
        }

        public override void loadFromJson(JsonSerializer actionJson) {
            base.loadFromJson(actionJson);
            myTarget = actionJson.getStr("target");
            myTargetDot = actionJson.getStr("targetDot");
            mySearchBy = actionJson.getStr("searchBy", SystemStrings.str_role);
            myBlackboardKey = actionJson.getStr("blackboardKey");
        }

        public override void process(FeatureBase feature, GameEntity entity, ActionCallback complete) {
            base.process(feature, entity, complete);
            if (!EntityUtils.isEntityValid(entity))
            {
                complete();
                return;
            }

            if (checkAllConditions(entity))
            {
                List<GameEntity> targets;
                if (mySearchBy == SystemStrings.str_role) {
                    targets = GameContext.entityManager.getEntitiesWithRole(myTarget);
                }
                else
                if (mySearchBy == SystemStrings.str_label) {
                    targets = EntityRegistry.entitiesForLabel(myTarget);
                }
                else if (mySearchBy == SystemStrings.str_position)
                {
                    // Position mode unboxes the value under blackboardKey, so a Vector3 must be
                    // stored there; it needs the entity's WorkState, and the target and dot are
                    // ignored.
                    Vector3 position = (Vector3)entity.getComponent<WorkState>(WorkState.TypeId)
                        .values.get(myBlackboardKey);
                    entity.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId).setPosition(
                        position
                        );
                    complete();
                    return;
                } else {
                    complete();
                    return;
                }
                if (targets == null || targets.Count == 0) {
                    complete();
                    return;
                }
                // Only the first matching target is used, and the entity is placed at myTargetDot
                // on it.
                GameEntity target = targets[0];
                UnitsManager.placeEntityAtDot(entity, myTargetDot, target);
            }
            complete();
        }
    }

    /// <summary>
    /// Runs base processing and then completes; the constructor's message argument is not stored
    /// anywhere.
    /// </summary>
    public class TraceAction : ActionBase {
        public override ActionBase createInstance() {
            return new TraceAction("");
        }

        public TraceAction(string message = "") { }

        public override void loadFromJson(JsonSerializer actionJson) {
            base.loadFromJson(actionJson);
        }

        public override void process(FeatureBase feature, GameEntity entity, ActionCallback complete) {
            base.process(feature, entity, complete);
            complete();
        }
    }

    /// <summary>
    /// Releases the spots a spot-blocking entity holds. It reads the blocked-spot set from the
    /// entity's WorkState, removes the entity as a blocker from each spot, and then deletes that
    /// entry.
    /// </summary>
    public class UnblockSpotAction : ActionBase {
        public override ActionBase createInstance()
        {
            return new UnblockSpotAction();
        }

        public override void process(FeatureBase feature, GameEntity entity, ActionCallback complete)
        {
            base.process(feature, entity, complete);
            if (!EntityUtils.isEntityValid(entity))
            {
                complete();
                return;
            }
            if (checkAllConditions(entity))
            {
                ActionCleanupComponent spotBlocker = entity.getComponent<ActionCleanupComponent>(ActionCleanupComponent.TypeId);
                // The entity must have an ActionCleanupComponent with a descriptor; only
                // descriptors reporting isSpotBlocker lead to any release.
                if (spotBlocker.myGameObjectDescriptor.isSpotBlocker())
                {
                    WorkState blackboard = entity.getComponent<WorkState>(WorkState.TypeId);
                    if (blackboard.values.get(SystemStrings.str_blockedSpot) != null) {
                        BoolFlagSet<Spot> blockedSpots 
                            = (BoolFlagSet<Spot>)blackboard.values.get(SystemStrings.str_blockedSpot);
                        // Every spot in the set drops this entity as its blocker before the key is
                        // removed, so the list is never left half-cleared in the blackboard.
                        for (int i = 0; i < blockedSpots.size(); i++) {
                            blockedSpots.get(i).mySpotData.removeBlocker(entity);
                        }

                        blackboard.values.remove(SystemStrings.str_blockedSpot);
                    }
                }
            }

            complete();
        }
    }

    /// <summary>
    /// Writes a value into the blackboard of the actor or of an entity stored in the actor's
    /// blackboard, and optionally removes an entry first. It then runs nested actions on that
    /// target entity, passing on the completion callback.
    /// </summary>
    public class WriteBlackboardAction : ActionBase {
        private Str myVar;
        private Str myActionTarget;
        private Str myVarName;
        private string myVarValue;
        private readonly BoolFlagSet<ActionBase> myActions = new BoolFlagSet<ActionBase>(8);
        private bool myIsClear;

        public override ActionBase createInstance() {
            return new WriteBlackboardAction();
        }

        public override void loadFromJson(JsonSerializer actionJson) {
            base.loadFromJson(actionJson);
            myVar = actionJson.getStr("var");
            myIsClear = actionJson.getBool("clear");
            myActionTarget = actionJson.getStr("actionTarget");
            myVarName = actionJson.getStr("varName");
            myVarValue = actionJson.getString("varValue");
            JsonSerializer.Array actionsJson = actionJson.getArray("actions");
            if (actionsJson != null) {
                for (int i = 0; i < actionsJson.size(); i++) {
                    JsonSerializer jsonSerializer = actionsJson.getItem(i);
                    myActions.add(ActionFabric.loadFromJson(jsonSerializer));
                }
            }
        }

        public override void process(FeatureBase feature, GameEntity entity, ActionCallback complete) {
            base.process(feature, entity, complete);
            if (!EntityUtils.isEntityValid(entity))
            {
                complete();
                return;
            }
            if (checkAllConditions(entity)) {
                WorkState componentBlackboard = entity.getComponent<WorkState>(WorkState.TypeId);
                if (componentBlackboard != null) {
                    GameEntity targetEntity;
                    if (myActionTarget == SystemStrings.str_byVar) {
                        // In byVar mode the target entity comes from the actor's blackboard under
                        // var; the write then goes into the target's own WorkState.
                        targetEntity = componentBlackboard.values.get(myVar) as GameEntity;
                    }
                    else
                    {
                        targetEntity = entity;
                    }

                    if (targetEntity != null) {
                        WorkState actionTargetBlackboard;
                        if (myActionTarget == SystemStrings.str_byVar)
                        {
                            actionTargetBlackboard = targetEntity.getComponent<WorkState>(WorkState.TypeId);
                        }
                        else
                        {
                            actionTargetBlackboard = componentBlackboard;
                        }
                        
                        if (actionTargetBlackboard != null) {
                            if (myIsClear) {
                                // clear removes the entry named by var, not varName, from the
                                // target blackboard before the write.
                                actionTargetBlackboard.values.remove(myVar);
                            }
                            // The value is computed from the acting entity, so "position" stores
                            // the actor's position even when writing to another entity.
                            actionTargetBlackboard.values.set(myVarName, getVarValue(entity));
                        }

                        // Nested actions run on the target entity even when it has no WorkState
                        // and nothing was written, and they take over complete.
                        processAllActions(feature, myActions, targetEntity, complete);
                        return;
                    }
                }
            }

            complete();
        }

        /// <summary>
        /// Only the literal "position" is turned into a computed value; every other varValue, such
        /// as "3", is stored as the raw string.
        /// </summary>
        private object getVarValue(GameEntity entity) {
            switch (myVarValue) {
                case "position": {
                        return BlockerComponent.getPosition(entity, null);
                    }
                default: {
                    return myVarValue;
                    }
            }
        }
    }
}
