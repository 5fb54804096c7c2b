/*
 * Moves an entity back and forth between two spots of the level's spot graph, found from two dots
 * named in JSON. bind resolves the dots to spots and sends the entity to spot A. From then on two
 * timed listeners take turns: the one for the current target waits until the path follower has no
 * destination, optionally idles for waitTime, and then sends the entity to the other spot and
 * hands over to the other listener. A CheckMarkEvent for the entity pauses the patrol when a mark
 * is added and resumes it towards the current target when the mark is cancelled. The active
 * listener and the idle job live in the WorkState so unbind can stop them.
 */
using System.Collections.Generic;
using App.Settings;
using Behaviours;
using e;
using LevelEditing;
using ni.algo.graph;
using ni.events;
using ni.game.based;
using ni.game.logic.workqueue;
using ni.game.spots;
using ni.serialization;
using ni.utils.math;
using Synchronization;

namespace ni.game.logic.features
{
    /// <summary>
    /// Патрулирование NPC между двумя точками
    /// </summary>
    public class PatrolFeature : FeatureBase
    {
        private static readonly utils.str.Str str_SpotA = utils.str.Str.create("SpotA");

        private static readonly utils.str.Str str_SpotB = utils.str.Str.create("SpotB");

        private static readonly utils.str.Str str_listenerPatrol = utils.str.Str.create("listenerPatrol");

        private static readonly utils.str.Str str_idleJobPatrol = utils.str.Str.create("idleJobPatrol");

        /// <summary>
        /// Set when the JSON holds a "speed" value; only then does bind replace the entity's speed
        /// provider.
        /// </summary>
        private bool isSpeedChanged;

        private float mySpeed;

        private bool isRandomIdle = true;

        private utils.str.Str mySequenceRun;

        /// <summary>
        /// Parallel arrays: myIdleCamera[i] is the camera index for myIdleSequences[i], or -1.
        /// </summary>
        private string[] myIdleSequences;

        private int[] myIdleCamera;

        private int myWaitTime;

        private utils.str.Str myDotNameA;

        private utils.str.Str myDotNameB;

        public override void loadFromJson(JsonSerializer json)
        {
            base.loadFromJson(json);
            isSpeedChanged = json._getFloat("speed", out mySpeed, 0f);
            isRandomIdle = json.getBool("randomIdle", true);
            mySequenceRun = json.getStr("sequenceRun");
            // The format is "seq;seq/camera"; a missing camera part or an unparsable one keeps -1,
            // meaning no camera change. No value gives no entries, so the plain idle sequence is used.
            myIdleSequences = json.getString("sequenceIdle", "").Split(new char[]{';'}, System.StringSplitOptions.RemoveEmptyEntries);
            // For "wave;sit/2;/1" the arrays become the sequences wave, sit and an empty name,
            // with cameras -1, 2 and 1.
            myIdleCamera = new int[myIdleSequences.Length];
            for (int i = 0; i < myIdleSequences.Length; i++)
            {
                var splitStr = myIdleSequences[i].Split(new char[]{'/'});
                myIdleSequences[i] = splitStr[0];
                myIdleCamera[i] = -1;
                // An entry with more than one slash splits into more than two parts and also keeps
                // -1.
                if (splitStr.Length == 2)
                {
                    NIMathUtils.TryParse(splitStr[1], out myIdleCamera[i]);
                }
            }
            myWaitTime = json.getInt("waitTime");
            myDotNameA = json.getStr("dotA");
            myDotNameB = json.getStr("dotB");
        }


        public override void bind(GameEntity entity)
        {
            base.bind(entity);
            // Without both dot names, or without both matching dots, bind sets up no patrol.
            if (ni.utils.str.Str.isNullOrEmpty(myDotNameA) || ni.utils.str.Str.isNullOrEmpty(myDotNameB)) return;
            var spotMarkA = BlockerComponent.findDotByIdAndData(entity, myDotNameA);
            var spotMarkB = BlockerComponent.findDotByIdAndData(entity, myDotNameB);

            if (spotMarkA == null || spotMarkB == null) return;

            // Dot positions are converted into the level's space so the nearest graph spots can be
            // looked up.
            var tempASpace= BlockerComponent.calculatePositionFromEntityToSpace(entity, spotMarkA, null, false);
            var tempBSpace = BlockerComponent.calculatePositionFromEntityToSpace(entity, spotMarkB, null, false);

            EELevelObject lo = (EELevelObject)LevelObject.getLevelObject();
            var spotA = lo.findNearestSpot(tempASpace);
            var spotB = lo.findNearestSpot(tempBSpace);

            // The two dots must map to different spots; if they share the nearest spot there is
            // nothing to patrol between.
            if (spotA != null && spotB != null && spotA!=spotB)
            {
                var transformDataComponent = entity.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId);
                var gameObjectDescriptorComponent =
                    entity.getComponent<ActionCleanupComponent>(ActionCleanupComponent.TypeId);
                var blackboardComponent =
                    entity.getComponent<WorkState>(WorkState.TypeId);
                var meshAnimatorComponent =
                    entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.TypeId);
                var orientationComponent =
                    entity.getComponent<CameraComponent>(CameraComponent.TypeId);

                // The replacement provider reads the WorkState on each call. It returns 0 while
                // the entity is marked as movement-disabled or accepted for work, and the
                // configured speed otherwise.
                if (isSpeedChanged)
                    entity.getComponent<MoveSpeedComponent>(MoveSpeedComponent.TypeId).speedProvider = () =>
                            {
                                var blackboard = entity.getComponent<WorkState>(WorkState.TypeId);
                                if (blackboard != null)
                                {
                                    if (blackboard.values.get(SystemStrings.str_disableMoving) != null || blackboard.values.get(SystemStrings.str_acceptedForWork) != null)
                                    {
                                        return 0f;
                                    }
                                }
                                return mySpeed;
                            };

                blackboardComponent.values.set(str_SpotA, spotA);
                blackboardComponent.values.set(str_SpotB, spotB);
                var pathFollowerComponent = entity.getComponent<PathFollowerComponent>(PathFollowerComponent.TypeId);
                // A listener left from an earlier bind is removed so that two patrol loops can't
                // drive the same path follower.
                TimedListener listenerBase = blackboardComponent.values.get(str_listenerPatrol) as TimedListener;
                if (listenerBase != null)
                {
                    GameContext.gameplayJobManager.removeListener(listenerBase);
                }

                // idleJob and toA are captured and shared by both listeners and the check mark
                // handler; toA tells which spot the entity is currently heading to.
                ScheduledJob idleJob = null;

                bool toA = true;

                // Both listeners are declared before they are assigned so that each lambda can
                // hand over to the other.
                TimedListener listenerA = null;
                TimedListener listenerB = null;
                listenerA = new TimedListener(elapsed =>
                        {
                            // Nothing happens until the path follower reports no destination; then
                            // the listener removes itself, so it acts once per leg.
                            if (!pathFollowerComponent.hasDestination)
                            {
                                toA = false;
                                GameContext.gameplayJobManager.removeListener(listenerA);

                                // The next path, from spot A to spot B, is computed on arrival,
                                // before any wait, so the blocked state is read at that moment.
                                List<Node<SpotNode>> path = getPathToSpot(lo, spotA, spotB);
                                // With a positive waitTime the entity plays an idle sequence, and
                                // the next leg starts from a job stored under idleJobPatrol, which
                                // the check mark handler and unbind can cancel; otherwise the
                                // entity leaves at once.
                                if (myWaitTime > 0)
                                {
                                    setIdleSequence(orientationComponent, meshAnimatorComponent);
                                    idleJob = GameContext.gameplayJobManager.schedule(myWaitTime, () =>
                                            {
                                                startPatrol(pathFollowerComponent, path, meshAnimatorComponent, blackboardComponent, listenerB);
                                            }, "idleJobPatrol");
                                    blackboardComponent.values.set(str_idleJobPatrol, idleJob);
                                }
                                else
                                    startPatrol(pathFollowerComponent, path, meshAnimatorComponent, blackboardComponent, listenerB);
                            }
                        });

                // Mirror of listenerA for arrival at spot B: it sets toA back to true and starts
                // the leg to A with listenerA.
                listenerB = new TimedListener(elapsed =>
                        {
                            if (!pathFollowerComponent.hasDestination)
                            {
                                toA = true;
                                GameContext.gameplayJobManager.removeListener(listenerB);

                                List<Node<SpotNode>> path = getPathToSpot(lo, spotB, spotA);

                                if (myWaitTime > 0)
                                {
                                    setIdleSequence(orientationComponent, meshAnimatorComponent);
                                    idleJob = GameContext.gameplayJobManager.schedule(myWaitTime, () =>
                                            {
                                                startPatrol(pathFollowerComponent, path, meshAnimatorComponent, blackboardComponent, listenerA);
                                            }, "idleJobPatrol");
                                    blackboardComponent.values.set(str_idleJobPatrol, idleJob);
                                }
                                else
                                    startPatrol(pathFollowerComponent, path, meshAnimatorComponent, blackboardComponent, listenerA);
                            }
                        });

                IListenerHolder checkMarkListener = GameContext.eventBus.registerListener<CheckMarkEvent>(
                    (evt) =>
                    {
                        if (evt.targetEntity == entity)
                        {
                            // When a mark is added, the entity shows an idle sequence. If it is
                            // waiting, the pending idle job is cancelled; if it is moving, the
                            // active listener is removed so its arrival is no longer handled.
                            if (evt.isAdded)
                            {
                                setIdleSequence(orientationComponent, meshAnimatorComponent);
                                if (!pathFollowerComponent.hasDestination)
                                {
                                    GameContext.gameplayJobManager.cancel(blackboardComponent.values.get(str_idleJobPatrol) as ScheduledJob);
                                }
                                else
                                {
                                    if (toA)
                                        GameContext.gameplayJobManager.removeListener(listenerA);
                                    else
                                        GameContext.gameplayJobManager.removeListener(listenerB);
                                }
                            }
                            // On cancel, the entity restarts from its nearest spot towards the
                            // current target with that target's listener, so the normal
                            // alternation resumes after it arrives.
                            if (evt.isCanceled)
                            {
                                setRunSequence(meshAnimatorComponent);
                                List<Node<SpotNode>> pathToSpot;
                                TimedListener listenerHolder;
                                var currentSpot = lo.findNearestSpot(transformDataComponent.getPosition());
                                if (toA)
                                {
                                    pathToSpot = getPathToSpot(lo, currentSpot, spotA);
                                    listenerHolder = listenerA;
                                }
                                else
                                {
                                    pathToSpot = getPathToSpot(lo, currentSpot, spotB);
                                    listenerHolder = listenerB;
                                }
                                startPatrol(pathFollowerComponent, pathToSpot, meshAnimatorComponent, blackboardComponent, listenerHolder);
                            }
                        }
                    });
                // The check mark subscription is ended through the cleanup component; unbind does
                // not touch it.
                gameObjectDescriptorComponent.addForCleanup(this, () =>
                    {
                        if (checkMarkListener != null)
                        {
                            checkMarkListener.unlisten();
                        }
                    });

                // The first leg goes from the spot nearest the current position to A, so the loop
                // always starts by heading to A.
                var currentSpot1 = lo.findNearestSpot(transformDataComponent.getPosition());
                List<Node<SpotNode>> path1 = getPathToSpot(lo, currentSpot1, spotA);
                startPatrol(pathFollowerComponent, path1, meshAnimatorComponent, blackboardComponent, listenerA);
            }

        }
        /// <summary>
        /// The path follower gets its destination before the listener is added, so the listener's
        /// first tick does not find an empty destination and treat the leg as already finished.
        /// </summary>
        private void startPatrol(
                                   PathFollowerComponent pathFollowerComponent,
                                   List<Node<SpotNode>> path,
                                   MeshAnimatorComponent meshAnimatorComponent,
                                   WorkState blackboardComponent,
                                   TimedListener listener)
        {
            sendOnPath(pathFollowerComponent, path);
            setRunSequence(meshAnimatorComponent);
            // The listener is also stored so that a later bind or unbind can remove it.
            blackboardComponent.values.set(str_listenerPatrol, listener);
            GameContext.gameplayJobManager.addListener(listener);
        }

        private void setRunSequence(MeshAnimatorComponent meshAnimatorComponent)
        {
            // Falls back to the run0 system sequence when no sequenceRun is configured.
            if (ni.utils.str.Str.isNullOrEmpty(mySequenceRun))
                meshAnimatorComponent.getMeshAnimator().setSequence(SystemStrings.str_run0);
            else
                meshAnimatorComponent.getMeshAnimator().setSequence(mySequenceRun);
        }

        private void setIdleSequence(CameraComponent orientationComponent, MeshAnimatorComponent meshAnimatorComponent, int idleSequenceIndex = 0)
        {
            // With no configured idle entries, the plain idle system sequence is used and the
            // camera is left unchanged.
            if (myIdleSequences.Length > 0)
            {
                // Without random choice the default index 0, the first entry, is used; the range
                // check below sets nothing for an index outside the arrays.
                if (isRandomIdle)
                    idleSequenceIndex = NIMathUtils.randomNormal(0, myIdleSequences.Length - 1);
                if (idleSequenceIndex < myIdleSequences.Length)
                {
                    var idleSequence = utils.str.Str.create(myIdleSequences[idleSequenceIndex]);
                    // An empty name, as from an entry like "/1", changes only the camera.
                    if (!ni.utils.str.Str.isNullOrEmpty(idleSequence))
                    {
                        meshAnimatorComponent.getMeshAnimator().setSequence(idleSequence);
                    }

                    // The camera changes only for a non-negative index and when the entity has a
                    // CameraComponent; the animator's camera count is passed along.
                    if (myIdleCamera[idleSequenceIndex] > -1 && orientationComponent != null)
                    {
                        orientationComponent.setCameraIndex(myIdleCamera[idleSequenceIndex], meshAnimatorComponent.getMeshAnimator().getCamerasCount());
                    }
                }
            }
            else
                meshAnimatorComponent.getMeshAnimator().setSequence(SystemStrings.str_idle);
        }

        private static void sendOnPath(PathFollowerComponent pathFollowerComponent, List<Node<SpotNode>> path)
        {
            // Clears any earlier path, marks a destination, and then appends node positions in
            // path order.
            pathFollowerComponent.reset();
            pathFollowerComponent.hasDestination = true;
            for (int ix = 0; ix < path.Count; ix++)
            {
                var node = path[ix];
                pathFollowerComponent.myPath.Add(node.getValue().myPosition);
                // myLastSpotNode ends up as the last node along the path that carries an entity;
                // if no node has one, it is not set here.
                if (node.getValue().myEntity != null)
                {
                    pathFollowerComponent.myLastSpotNode = node.getValue();

                }
            }
        }

        private static List<Node<SpotNode>> getPathToSpot(EELevelObject lo, Spot startSpot, Spot finishSpot)
        {
            var s = lo.getSpotGraph();
            // Node states on the shared spot graph are cleared before every search, so each call
            // starts from a fresh graph state.
            s.clearNodeStates();
            // Blocked spots are weighted 10000 against 1 for free spots instead of being excluded
            // from the search.
            return WaveSearch<SpotNode>.findPath(s.getNode(startSpot.mySpotData), s.getNode(finishSpot.mySpotData), (spot) => spot.isBlocked() ? 10000 : 1, new List<Node<SpotNode>>());
        }

        public override void unbind(GameEntity entity)
        {
            base.unbind(entity);
            var pathFollowerComponent = entity.getComponent<PathFollowerComponent>(PathFollowerComponent.TypeId);
            // Stops the current leg by clearing the path follower, then removes the stored
            // listener and idle job so no further leg starts.
            pathFollowerComponent.reset();
            var blackboardComponent = entity.getComponent<WorkState>(WorkState.TypeId);
            TimedListener listener = blackboardComponent.values.get(str_listenerPatrol) as TimedListener;
            if(listener!=null)
            {
                GameContext.gameplayJobManager.removeListener(listener);
            }
            blackboardComponent.values.remove(str_listenerPatrol);

            GameContext.gameplayJobManager.cancel(blackboardComponent.values.get(str_idleJobPatrol) as ScheduledJob);
            blackboardComponent.values.remove(str_idleJobPatrol);

        }
    }
}
