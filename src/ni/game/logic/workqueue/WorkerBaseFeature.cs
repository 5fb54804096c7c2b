/*
 * Registers an entity as the base that workers of its role start from, finds and judges paths over
 * the level's spot graph from such a base to a target, and sends a worker along a found path. bind
 * registers the feature with UnitWorkQueue. For a self-based worker, bind also parks the worker
 * and creates a separate base object where the worker stands. findPathTo and findPath build the
 * route, isPathPassable and its callers decide whether work can start, and showImpassablePath
 * briefly draws red and green waypoint markers when it cannot. processWorkRequest loads the route
 * into the worker's path follower, with atPlace as its arrival test. Static scratch lists and the
 * state of the single waypoint display are shared by every call.
 */
using System;
using System.Collections.Generic;
using ni.ai.b3;
using ni.animation.mesh;
using ni.game.based;
using ni.game.gameresources.events;
using ni.game.logic.features;
using ni.game.spots;
using ni.game.units;
using ni.utils;
using ni.utils.draw;
using ni.utils.str;
using UnityEngine;
using ni.serialization;
using ni.algo.graph;
using ni.game.logic;
using App.Settings;
using Behaviours;
using LevelEditing;
using Synchronization;
using a;
using C;
using e;

namespace ni.game.logic.workqueue
{
    /// <summary>
    /// The per-instance fields are filled by loadFromJson and bind, while everything in the static
    /// regions is shared by all instances.
    /// </summary>
    public class WorkerBaseFeature : FeatureBase
    {
        public String myDot;
        public Entity myWorkerBaseEntity;
        public bool mySelfBased;
        public bool myInvisibleAtBase;
        /// <summary>
        /// Padding added on each side of the target box in atPlace; a box edge at x 1.5 becomes
        /// 1.42 on the low side.
        /// </summary>
        private const float DIST   = 0.08f;

        public override void loadFromJson(JsonSerializer json)
        {
            base.loadFromJson(json);

            // Absent keys give an empty dot and leave both flags false.
            myDot = json.getString("dot", "");
            mySelfBased = json.getBool("selfbased", false);
            myInvisibleAtBase = json.getBool("invisibleAtBase", false);
        }

        public override void bind(GameEntity entity)
        {
            base.bind(entity);

            // Registration comes first, so UnitWorkQueue.getWorkerBases for this role can return
            // the feature even in the plain case; unbind removes it again.
            UnitWorkQueue.registerWorkerRole(myRole, this);

            // Paths start from the bound entity itself unless the self-based branch below replaces
            // it with a separate base object.
            myWorkerBaseEntity = entity;
            if (mySelfBased)
            {
                // A self-based entity is itself a worker of its own role, so it is counted in the
                // role's worker total that isPathForActorPassable requires to be at least one.
                UnitWorkQueue.incWorker(myRole, entity);

                // The worker gets the idle tree, then the entity manager's handler for the
                // descriptor's role type runs with this entity and role.
                UnitsManager.insertBrain(entity, AIEngine.getBTree(SystemStrings.str_idle));
                ActionCleanupComponent actorWorkerComponent = entity.getComponent<ActionCleanupComponent>(ActionCleanupComponent.TypeId);
                GameContext.entityManager.getRoleTypeHandler(actorWorkerComponent.myGameObjectDescriptor.getRoleType()).Invoke(entity, myRole);

                TransformDataComponent2 tdcWorker = entity.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId);
                WorkState attributeMapComponent = entity.getComponent<WorkState>(WorkState.TypeId);
                // The parked flag is set before the transform is recalculated.
                attributeMapComponent.values.set(str_worker_parked, true);
                tdcWorker.recalcTransform();

                CameraComponent cameraSequenceFeature = entity.getComponent<CameraComponent>(CameraComponent.TypeId);
                MeshAnimatorComponent acWorker = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.TypeId);
                // The camera component is put on the mesh animator's current camera index and
                // camera count, and the same index, the worker's world position and the current
                // sequence index are then stored in the WorkState through UnitWorkQueue.
                cameraSequenceFeature
                    .setCameraIndex(acWorker.getMeshAnimator().getCameraIndex(), acWorker.getMeshAnimator().getCamerasCount());
                UnitWorkQueue.storeInitialCameraAndPosition(attributeMapComponent, acWorker.getMeshAnimator().getCameraIndex(), tdcWorker.getWorldPosition(), acWorker.getMeshAnimator().getCurrentSequenceIndex());

                // The base is a separate entity placed at the worker's owner-local X and Y as they
                // are during bind, so findPathTo starts from this placed object rather than from
                // the worker entity.
                BaseObject workerBase = BaseObject.createObject<BaseObject>(null, true);
                myWorkerBaseEntity = workerBase.getEntity();
                myWorkerBaseEntity.add(GameContext.engine.createComponent<TemplateComponent>());
                TransformDataComponent2 tdcWorkerBase = myWorkerBaseEntity.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId);
                tdcWorkerBase.setDrawer(workerBase);
                workerBase.name = "WORKERBASE: " + myRole;
                ((EELevelObject)LevelObject.getLevelObject()).getGridLayer().addChild(workerBase, Vector3.zero, false);
                tdcWorkerBase.ownerLocalPositionX = tdcWorker.ownerLocalPositionX;
                tdcWorkerBase.ownerLocalPositionY = tdcWorker.ownerLocalPositionY;
                // put the worker base at the worker's depth
                GameContext.gameplayJobManager.schedule(0,
                    new JobCallback(() =>
                    {
                        // Z comes from the worker's rendered transform inside a job scheduled with
                        // delay 0 rather than being read here, and the registerWorkerRole event
                        // fires only after the base has that depth.
                        tdcWorkerBase.ownerLocalPositionZ = tdcWorker.getBaseObject().transform.localPosition.z;
                        GameContext.eventBus.fireEvent(new ActionEvent("registerWorkerRole"));
                    }), "create worker base", false, 0);
            }

            // Fired on every bind, whether or not the entity is self-based.
            GameContext.eventBus.fireEvent(new WorkerBaseFeatureEvent(entity, this));
        }

        public override void unbind(GameEntity entity)
        {
            base.unbind(entity);
            UnitWorkQueue.unRegisterWorkerRole(myRole, this);
            // Clearing the base reference makes findPath return null for this feature until it is
            // bound again.
            myWorkerBaseEntity = null;
        }

        private static readonly Str str_worker_parked = Str.create("worker.parked");
        /// <summary>
        /// Pending job that tears down the current waypoint display; null when none is scheduled.
        /// </summary>
        private static ScheduledJob myShowImpassablePath = null;
        /// <summary>
        /// Pending per-waypoint creation jobs, kept so destroyImpossiblePath can cancel those that
        /// have not run.
        /// </summary>
        private static readonly List<ScheduledJob> myCreateImpassablePath = new List<ScheduledJob>();
        /// <summary>
        /// Marker entities spawned by _createWayPoint, destroyed together by destroyImpossiblePath.
        /// </summary>
        private static readonly List<GameEntity> myImpossiblePath = new List<GameEntity>();
        /// <summary>
        /// Pulse tweens started on blockers by the last display; they are stopped and destroyed
        /// only when the next display starts.
        /// </summary>
        private static readonly List<Tween> myBlockersTweens = new List<Tween>();
        /// <summary>
        /// Once set during a display, every marker created after it is red.
        /// </summary>
        private static bool bRedFlagForShowImpassablePath = false;

        private static readonly List<Dot> myDotsResult = new List<Dot>();
        private static readonly BoolFlagSet<Vector3> myDotsPositionsResult = new BoolFlagSet<Vector3>(8);
        private static readonly InteractionDotsYComparer myInteractionDotsYComparer = new InteractionDotsYComparer();
        /// <summary>
        /// Scratch collections reused by findPath; each is cleared before use, so their contents
        /// are only valid until the next call.
        /// </summary>
        private static readonly List<Node<SpotNode>> myPathResult = new List<Node<SpotNode>>(100);

        private static readonly Str str_wrongpoint = Str.create("wrongpoint");
        /// <summary>
        /// Marker tints: red for blocked spots and green otherwise, both with 0.75 in the fourth
        /// channel.
        /// </summary>
        private static readonly Vector4 redRGBT   = new Vector4(1f, 0f, 0f, 0.75f);
        private static readonly Vector4 greenRGBT = new Vector4(0f, 1f, 0f, 0.75f);
        private static readonly Str str_waypoint = Str.create("waypoint");

        /// <summary>
        /// Orders dots by ascending y, so the dot lowest on screen comes first; dots with equal y
        /// compare as 0.
        /// </summary>
        private class InteractionDotsYComparer : IComparer<Dot>
        {
            public int Compare(Dot a, Dot b)
            {
                if (a.myPosition.y < b.myPosition.y)
                {
                    return -1;
                }

                if (a.myPosition.y > b.myPosition.y)
                {
                    return 1;
                }

                return 0;
            }
        }

        /// <summary>
        /// Tears down the waypoint display: it cancels the teardown job and any creation jobs that
        /// have not run, then destroys the spawned markers. Blocker tweens are left alone.
        /// </summary>
        private static void destroyImpossiblePath()
        {
            if (myShowImpassablePath != null)
            {
                GameContext.gameplayJobManager.cancel(myShowImpassablePath);
                myShowImpassablePath = null;
            }

            if (myCreateImpassablePath.Count > 0)
            {
                for (Int32 i = 0; i < myCreateImpassablePath.Count; i++)
                {
                    ScheduledJob delegateProcessor = myCreateImpassablePath[i];
                    GameContext.gameplayJobManager.cancel(delegateProcessor);
                }

                myCreateImpassablePath.Clear();
            }

            for (Int32 i = 0; i < myImpossiblePath.Count; i++)
            {
                GameContext.engine.destroyEntity(myImpossiblePath[i]);
            }

            myImpossiblePath.Clear();
        }

        #region PATH FINDING

        /// <summary>
        /// When true, atPlace draws its test box and the worker position through drawGizmos.
        /// </summary>
        private static bool USE_GIZMO = false;
        /// <summary>
        /// Raycasts start on the z = 0 plane and run along +z.
        /// </summary>
        private static readonly Vector3 DIRECTION = new Vector3(0, 0, 1f);
        /// <summary>
        /// Line renderers from the last gizmo drawing, destroyed before each new one.
        /// </summary>
        private static readonly List<LineRenderer> _lineRenderers = new List<LineRenderer>();

        /// <summary>
        /// Resolves the worker role and finds a path from a base of that role to the item. With no
        /// role given, the first actor role of the item's ActorWorkFeature is used, and null is
        /// returned if the item has none. Only the first registered worker base is tried. Without
        /// one, the first entity of the descriptor's first base role that has any entities is used,
        /// and workerBaseFeature stays null, which every caller treats as not passable.
        /// </summary>
        public static List<Node<SpotNode>> findPathTo(Entity itemToWorkOn, out WorkerBaseFeature workerBaseFeature, Str workerRole = null, bool searchPathToDot = true)
        {
            workerBaseFeature = null;

            if (workerRole == null)
            {
                ActorWorkFeature actorWorkFeature = EntityUtils.getActorWorkFeature(itemToWorkOn);
                if (actorWorkFeature == null)
                {
                    return null;
                }
                if (actorWorkFeature.getTotalActorsCount() == 0)
                {
                    return null;
                }

                // Only the first role is looked at, even when the item needs actors of several
                // roles.
                workerRole = actorWorkFeature.getActorRoles()[0];
            }
        
            List<Node<SpotNode>> path = null;
            List<WorkerBaseFeature> workerBases = UnitWorkQueue.getWorkerBases(workerRole);
            if (workerBases != null && workerBases.Count > 0)
            {
                // Any further bases of the same role are ignored.
                workerBaseFeature = workerBases[0];
                path = findPath(workerBaseFeature.myWorkerBaseEntity, itemToWorkOn, null, searchPathToDot);
            }
            else
            {
                // Fallback when no WorkerBaseFeature is registered for the role: any existing
                // entity with one of the descriptor's base roles serves as the start.
                GameObjectDescriptor descriptor = GameContext.entityManager.getDescriptor(workerRole);
                if (descriptor != null && descriptor.getBaseRole() != null)
                {
                    foreach(Str baseRole in descriptor.getBaseRole())
                    {
                        List<GameEntity> entities = GameContext.entityManager.getEntitiesWithRole(baseRole);
                        if (entities.Count > 0)
                        {
                            path = findPath(entities[0], itemToWorkOn, null, searchPathToDot);
                            break;
                        }
                    }
                }
            }
       
            return path;
        }

        /// <summary>
        /// Returns true and starts a temporary display when the path has no worker base or is not
        /// passable. A null path, or a passable one with a base, only clears any earlier display
        /// and returns false. Blockers of the path pulse, and each path node gets a marker.
        /// </summary>
        public static bool showImpassablePath(List<Node<SpotNode>> path, WorkerBaseFeature workerBaseFeature)
        {
            List<GameEntity> blockers = null;
            if (path != null)
            {
                if (workerBaseFeature == null || !isPathPassable(path, out blockers))
                {
                    destroyImpossiblePath();

                    // The previous display's blocker pulses are stopped here, since
                    // destroyImpossiblePath does not touch them.
                    for (Int32 i = 0; i < myBlockersTweens.Count; i++)
                    {
                        Tween tween = myBlockersTweens[i];
                        tween.stop(false);
                        tween.destroy(false);
                    }
                    myBlockersTweens.Clear();

                    if (blockers != null)
                    {
                        for (Int32 i = 0; i < blockers.Count; i++)
                        {
                            GameEntity blockerEntity = blockers[i];
                            // An existing highlight tween on the blocker is reused; a new pulse is
                            // created and stored on the entity only when it has none.
                            Tween blockerTween = blockerEntity.getTweenFromTweenComponent(TweenFactory.highlightKey);
                            if (blockerTween == null)
                            {
                                blockerTween = TweenFactory.pulse(blockerEntity, true);
                                blockerEntity.addTweenToTweenComponent(TweenFactory.highlightKey, blockerTween, false);
                            }
                            blockerTween.start();
                            TweenManager.play(blockerTween);
                            myBlockersTweens.Add(blockerTween);
                        }
                    }

                    // With no worker base, the very first marker is already red, and so is every
                    // later one.
                    bRedFlagForShowImpassablePath = workerBaseFeature == null;
                    // The deferred creation jobs read from this copy, so later changes to the
                    // caller's list do not affect markers still waiting to be created.
                    List<Node<SpotNode>> tempPath = new List<Node<SpotNode>>(path);

                    for (Int32 i = 0; i < tempPath.Count; i++)
                    {
                        // Each marker is delayed by 5 times its index, so a 10-node path shows
                        // markers at delays 0, 5, up to 45, one after another.
                        createWayPoint(tempPath, i);
                    }

                    // After 1000 the whole display removes itself. Creation jobs that have not run
                    // by then are cancelled with it.
                    myShowImpassablePath = GameContext.gameplayJobManager.schedule(1000,
                        new JobCallback(() =>
                        {
                            myShowImpassablePath = null;
                            destroyImpossiblePath();
                        }), "destroy path", false, 0);

                    return true;
                }
            }

            destroyImpossiblePath();
            return false;
        }

        /// <summary>
        /// Compares only x and y, ignoring depth. Returns -1 with the maximum float when the set is
        /// empty.
        /// </summary>
        private static Int32 getNearestDot(BoolFlagSet<Vector3> interactionDots, Vector3 point,
            out float minSqrMagnitude)
        {
            int index = -1;
            minSqrMagnitude = Single.MaxValue;
            for (int j = 0; j < interactionDots.size(); j++)
            {
                var diffVector = new Vector2(point.x - interactionDots.get(j).x, point.y - interactionDots.get(j).y);
                if (diffVector.sqrMagnitude < minSqrMagnitude)
                {
                    minSqrMagnitude = diffVector.sqrMagnitude;
                    index = j;
                }
            }
            return index;
        }

        /// <summary>
        /// Walks the path segments and stops at the first node where the step to the next node is
        /// longer than the distance to the nearest dot, comparing squared lengths. For a node at
        /// (0,0), a next node at (1,0) and a dot at (0.5,0), 1 &gt; 0.25, so every node after this
        /// one is removed and that dot's index is returned. If no segment qualifies, the path is
        /// kept whole and the dot nearest its last node is chosen.
        /// </summary>
        private static Int32 cutPathToInteractionDots(List<Node<SpotNode>> path, BoolFlagSet<Vector3> interactionDots)
        {
            float minSqrMagnitude;
            for (Int32 i = 0; i < path.Count - 1; i++)
            {
                Node<SpotNode> pathPosition = path[i];
                Node<SpotNode> nextPosition = path[i + 1];
                Vector2 prevPoint = pathPosition.getValue().myPosition;
                Vector2 diff = (Vector2)nextPosition.getValue().myPosition - prevPoint;
                int index = getNearestDot(interactionDots, prevPoint, out minSqrMagnitude);
                if (diff.sqrMagnitude > minSqrMagnitude)
                {
                    for (int j = path.Count - 1; j > i; j--)
                    {
                        path.RemoveAt(j);
                    }

                    return index;
                }
            }

            Node<SpotNode> lastNode = path[path.Count - 1];
            return getNearestDot(interactionDots, lastNode.getValue().myPosition, out _);
        }

        /// <summary>
        /// Builds a spot-graph path from the spot nearest from to the spot nearest the target and
        /// appends an end node. The target point is the entity's interaction dot when
        /// searchPathToDot is set and such a dot exists, otherwise its world position. Returns null
        /// for null ends, a target without a transform, or a graph with fewer than two nodes. With
        /// interactionDotName set, the path may be cut short and aimed at the best matching dot.
        /// </summary>
        public static List<Node<SpotNode>> findPath(Entity from, Entity to, Str interactionDotName = null, bool searchPathToDot = true)
        {
            if (from == null || to == null)
            {
                return null;
            }

            EELevelObject eeLevelObject = (EELevelObject)LevelObject.getLevelObject();
            Vector3 startPosition = from.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId).getWorldPosition();
            Spot myFromSpot = eeLevelObject.findNearestSpot(startPosition);

            TransformDataComponent2 transformDataComponent = to.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId);
            if (transformDataComponent == null)
            {
                return null;
            }

            Vector3 desiredPosition;
            Spot desiredSpot;

            Dot interactionDot = BlockerComponent.findDotByIdAndData(to, SystemStrings.str_interaction);

            if (searchPathToDot && interactionDot != null)
            {
                desiredPosition = BlockerComponent.calculatePositionFromEntityToSpace(to, interactionDot, transformDataComponent, false);
                desiredSpot = eeLevelObject.findNearestSpot(desiredPosition);
            }
            else
            {
                desiredPosition = transformDataComponent.getWorldPosition();
                desiredSpot = eeLevelObject.findNearestSpot(desiredPosition);
            }

            Graph<SpotNode> spotGraph = eeLevelObject.getSpotGraph();
            // Node states are cleared before each search, because the graph comes from the level
            // object and keeps state between searches.
            spotGraph.clearNodeStates();
            if (spotGraph.getNodesCount() < 2)
            {
                return null;
            }

            myPathResult.Clear();
            // Blocked spots cost 10000 against 1 for open spots, so they stay in the search;
            // isPathPassable then checks the result for them.
            List<Node<SpotNode>> path = WaveSearch<SpotNode>.findPath(spotGraph.getNode(myFromSpot.mySpotData),
                spotGraph.getNode(desiredSpot.mySpotData),
                spot => spot.isBlocked() ? 10000 : 1, myPathResult);

            if (path != null)
            {
                bool correctedInteractionDot = false;
                if (!Str.isNullOrEmpty(interactionDotName))
                {
                    myDotsResult.Clear();
                    BlockerComponent dotsComponent = to.getComponent<BlockerComponent>(BlockerComponent.TypeId);
                    dotsComponent.lookup(myDotsResult);
                    // remove all extra interaction dots
                    for (Int32 i = myDotsResult.Count - 1; i >= 0; i--)
                    {
                        // First pass keeps dots whose data equals the requested name or whose data
                        // text contains "interaction".
                        if (myDotsResult[i].myData != interactionDotName 
                            && !myDotsResult[i].myData.ToString().Contains("interaction"))
                        {
                            myDotsResult.RemoveAt(i);
                        }
                    }
                    // Sorted by y so that the depth offset below grows with screen height.
                    myDotsResult.Sort(myInteractionDotsYComparer);
                    // make dots deeper so later corrections take it into account
                    for (Int32 i = myDotsResult.Count - 1; i >= 0; i--)
                    {
                        // create a copy to make copied state in the original list
                        Dot dotClone = myDotsResult[i].clone();
                        myDotsResult.RemoveAt(i);
                        myDotsResult.Insert(i, dotClone);
                        
                        Vector3 dotPosition = dotClone.myPosition;
                        dotClone.myPosition = new Vector3(dotPosition.x, dotPosition.y, -0.01f + dotPosition.z + i * 0.0005f);
                    }
                    // keep only allowed dots with the requested name
                    for (Int32 i = myDotsResult.Count - 1; i >= 0; i--)
                    {
                        Dot dot = myDotsResult[i];
                        if (dotsComponent.isForbidden(dot.myId) || dot.myData != interactionDotName)
                        {
                            myDotsResult.RemoveAt(i);
                        }
                    }
                    if (myDotsResult.Count > 0)
                    {
                        myDotsPositionsResult.clear();
                        for (Int32 i = 0; i < myDotsResult.Count; i++)
                        {
                            myDotsPositionsResult.add(BlockerComponent.calculatePositionFromEntityToSpace(to, myDotsResult[i], transformDataComponent, false));
                        }
                        // The path is trimmed toward the chosen dot, and that dot becomes the
                        // component's interaction dot. Its position then replaces the desired end
                        // point, depth included.
                        int minSqrMagnitudeIndex = cutPathToInteractionDots(path, myDotsPositionsResult);
                        dotsComponent.setInteractionDot(myDotsResult[minSqrMagnitudeIndex].myId);

                        desiredPosition = myDotsPositionsResult.get(minSqrMagnitudeIndex);
                        correctedInteractionDot = true;
                    }
                }

                // isPathPassable treats the appended end node as a terminator and judges the node
                // before it.
                SpotNode newDestinationSpot = new SpotNode(null, true);
                // keep the terminator far down to prevent from merging it accidentally
                Node<SpotNode> lastNode = path[path.Count - 1];
                if (correctedInteractionDot)
                {
                    newDestinationSpot.myPosition = desiredPosition;
                }
                else
                {
                    // Without a corrected dot, the end node takes the desired x and y and a z just
                    // below the last path node, so a last node at z 0.3 gives 0.299.
                    newDestinationSpot.myPosition = new Vector3(desiredPosition.x, desiredPosition.y,
                        lastNode.getValue().myPosition.z - 0.001f);
                }

                path.Add(new Node<SpotNode>(newDestinationSpot));
            }

            return path;
        }

        private static void createWayPoint(List<Node<SpotNode>> path, int index)
        {
            // The job is kept in myCreateImpassablePath so teardown can cancel it before it runs.
            ScheduledJob delegateProcessor = GameContext.gameplayJobManager.schedule(5 * index, new JobCallback(() => { _createWayPoint(path, index); }), "show waypoints", false, 0);
            myCreateImpassablePath.Add(delegateProcessor);
        }

        /// <summary>
        /// Spawns one marker at a path node. It is red if the display is already red or the node is
        /// blocked, and a blocked node turns every later marker red as well. The marker goes on the
        /// grid layer and gets an alpha tween whose third value depends on the node's place in the
        /// path.
        /// </summary>
        private static void _createWayPoint(List<Node<SpotNode>> path, int index)
        {
            GameEntity e = EELevelObject.createEntityForAnimator(str_wrongpoint, SystemStrings.str_idle0, null);

            BaseObject ta = e.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId).getBaseObject();
            Vector3 position = path[index].getValue().myPosition;
            if (bRedFlagForShowImpassablePath || path[index].getValue().isBlocked())
            {
                ta.rendererHolder.setRGBT(redRGBT);
                bRedFlagForShowImpassablePath = true;
            }
            else
            {
                ta.rendererHolder.setRGBT(greenRGBT);
            }
            ta.rendererHolder.updateShader();
            myImpossiblePath.Add(e);
            ((EELevelObject)LevelObject.getLevelObject()).getGridLayer().addChild(ta, position, false);
            float fadeOutTime = 1.0f;

            // Кол-во последних поинтов, которые меняются от 0,4 до 1 в alpha
            if (path.Count > 5)
            {
                // For paths longer than 5 nodes, n is 60 percent of the count rounded down.
                // Indices below n get 0.4, and the rest ramp up from 0.4. With 10 nodes, n is 6
                // and the step is 0.6/4 = 0.15, so index 6 gives 0.4 and index 9 gives 0.85. Paths
                // of 5 or fewer nodes keep 1.0.
                int numberOfLastPointsWithChangeableAlpha = (int) (path.Count * 0.6f);
                if (numberOfLastPointsWithChangeableAlpha > index)
                {
                    fadeOutTime = 0.4f;
                }
                else
                {
                    int count = path.Count - numberOfLastPointsWithChangeableAlpha;
                    fadeOutTime = 0.4f + (float) ((index - numberOfLastPointsWithChangeableAlpha) * (0.6f / count));
                }
            }

            TweenComponent tweenComponent = e.getComponent<TweenComponent>(TweenComponent.TypeId);

            // Markers without a tween component get no fade.
            if (tweenComponent != null)
            {
                Tween tw = TweenFactory.alpha(e, 0.2f, fadeOutTime, true, true);

                if (tw != null)
                {
                    TweenManager.play(tw);
                    tweenComponent.addTween(str_waypoint, tw);
                }
            }
        }

        /// <summary>
        /// Null is not passable. Two or more blocked nodes fail at once, with the blockers taken
        /// from the first blocked node. With no blocked nodes the path is passable. With exactly
        /// one, the path passes only if that node is the destination, which is the node before a
        /// terminator end or the final node otherwise. [A, B blocked, T] passes, but [A blocked, B,
        /// T] fails. Blockers can be reported even when the result is true.
        /// </summary>
        public static bool isPathPassable(List<Node<SpotNode>> path, out List<GameEntity> blockers)
        {
            blockers = null;
            if (path == null)
            {
                return false;
            }

            Int32 blockedCount = 0;
            for (Int32 i = 0; i < path.Count; i++)
            {
                Node<SpotNode> node = path[i];
                if (node.getValue().isBlocked())
                {
                    if (blockers == null)
                    {
                        blockers = node.getValue().getBlockers();
                    }

                    blockedCount++;
                    if (blockedCount > 1)
                    {
                        return false;
                    }
                }
            }

            // there is one blocker on the path
            if (blockedCount == 1)
            {
                // we found which blocker entity is being an obstacle
                
                // but first of all we are going to check if the final point is a terminator
                SpotNode finalSpot = path[path.Count - 1].getValue();
                if (finalSpot.isTerminator())
                {
                    // last spot is a fake terminator so we should check the previous ones
                    SpotNode prevSpot = path[path.Count - 2].getValue();
                    bool isPrevSpotBlocked = prevSpot.isBlocked();
                    if (isPrevSpotBlocked && blockers == null)
                    {
                        blockers = prevSpot.getBlockers();
                    }
                    return isPrevSpotBlocked;
                }

                return finalSpot.isBlocked();
            }

            return true;
        }

        public static bool isPathForActorPassable(Entity targetEntity, Str actorRole, bool searchPathToDot = true)
        {
            // With no workers of the role, no path is built at all.
            if (UnitWorkQueue.getTotalWorkersCount(actorRole) < 1)
            {
                // не строим маршрут, если нет ни одного рабочего
                return false;
            }

            GameObjectDescriptor gameObjectDescriptor = GameContext.entityManager.getDescriptor(actorRole);
            // Actors that ignore spots always pass, without any path search.
            if (gameObjectDescriptor != null && gameObjectDescriptor.isIgnoreSpots())
            {
                return true;
            }

            WorkerBaseFeature workerBaseFeature;
            List<GameEntity> blockers = null;
            List<Node<SpotNode>> path = findPathTo(targetEntity, out workerBaseFeature, actorRole, searchPathToDot);
            if (path == null || workerBaseFeature == null || !isPathPassable(path, out blockers))
            {
                // A lone blocker that is the target itself still counts as passable, since the
                // work spot may be occupied by the target.
                if (blockers != null && blockers.Count == 1 && blockers[0] == targetEntity)
                {
                    // may be work spot is blocked by self
                    return true;
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// With no actor roles listed, a path for the default worker role is checked. This branch
        /// does not check the worker count, but it has the same self-blocker exception. Otherwise
        /// every role must pass, and checking stops at the first one that fails.
        /// </summary>
        public static bool isAllRequiredPathsPassable(Entity targetEntity, ActorWorkFeature actorWorkFeature)
        {
            List<Str> actorRoles = actorWorkFeature.getActorRoles();
            if (actorRoles.Count == 0)
            {
                // check with default worker (old behaviour)
                WorkerBaseFeature workerBaseFeature;

                List<GameEntity> blockers = null;
                List<Node<SpotNode>> path = findPathTo(targetEntity, out workerBaseFeature, SystemStrings.str_worker, true);
                if (path == null || workerBaseFeature == null || !isPathPassable(path, out blockers))
                {
                    if (blockers != null && blockers.Count == 1 && blockers[0] == targetEntity)
                    {
                        // may be work spot is blocked by self
                        return true;
                    }
                    return false;
                }

                return true;
            }

            for (Int32 i = 0; i < actorRoles.Count; i++)
            {
                if (!isPathForActorPassable(targetEntity, actorRoles[i], actorWorkFeature.searchPathToDot))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Convenience form that drops the blocker list.
        /// </summary>
        public static bool isPathPassable(List<Node<SpotNode>> path)
        {
            return isPathPassable(path, out _);
        }

        #endregion PATH FINDING

        #region PROCESSOR

        /// <summary>
        /// Sends the worker toward the event's entity. The worker gets the run-to-work tree and the
        /// run sequence from the first actor data entry for its role, or the default run0 if that
        /// is empty. The path follower is reset, left paused and filled either with every path
        /// position or, for actors that ignore spots, with the target's single desired position.
        /// The path must not be null unless the actor ignores spots. Always returns true.
        /// </summary>
        public bool processWorkRequest(AddEntityToQueueEvent evt, List<Node<SpotNode>> path, Entity worker)
        {
            BlackboardState roleComponent = worker.getComponent<BlackboardState>(BlackboardState.TypeId);
            
            roleComponent.blackboard.setRootTask(AIEngine.getBTree(SystemStrings.str_runToWork));
            MeshAnimator skin = worker.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.TypeId).getMeshAnimator();
            ActionCleanupComponent actorWorkerComponent = worker.getComponent<ActionCleanupComponent>(ActionCleanupComponent.TypeId);
            Str actorRole = actorWorkerComponent.myGameObjectDescriptor.getRole();
            if (Str.isNullOrEmpty(evt.getActorData(actorRole, 0).myActorRunSequence))
            {
                skin.setSequence(SystemStrings.str_run0, SequenceSwitchType.Normal);
            }
            else
            {
                skin.setSequence(evt.getActorData(actorRole, 0).myActorRunSequence, SequenceSwitchType.Normal);
            }

            PathFollowerComponent pathFollowerComponent = worker.getComponent<PathFollowerComponent>(PathFollowerComponent.TypeId);
            pathFollowerComponent.reset();
            pathFollowerComponent.myPaused = true;
            skin.setActive(true);
            // The arrival test closes over this worker, its follower and the event's entity, so
            // the follower asks atPlace each time it checks for arrival.
            pathFollowerComponent.myArrivalPredicate = new ArrivalCondition(() =>
            {
                return atPlace(worker, pathFollowerComponent, evt.myEntity);
            });

            if (actorWorkerComponent.myGameObjectDescriptor != null && actorWorkerComponent.myGameObjectDescriptor.isIgnoreSpots())
            {
                Vector3 point = BlockerComponent.getDesiredPosition(evt.myEntity, null);
                pathFollowerComponent.myPath.Add(point);
            }
            else
            {
                for (Int32 i = 0; i < path.Count; i++)
                {
                    Node<SpotNode> position = path[i];
                    pathFollowerComponent.myPath.Add(position.getValue().myPosition);
                    if (position.getValue().myEntity != null)
                    {
                        // myLastSpotNode ends up as the last node in the path that has an entity,
                        // not necessarily the final node.
                        pathFollowerComponent.myLastSpotNode = position.getValue();
                    }
                }
            }

            // The speed component keeps the event, this feature and an unfinished-move flag for
            // use after the move.
            SpeedComponent tweenWorkerRunComponent = worker.getComponent<SpeedComponent>(SpeedComponent.TypeId);
            tweenWorkerRunComponent.myAddEntityToQueueEvent = evt;
            tweenWorkerRunComponent.myWorkerBaseFeature = this;
            tweenWorkerRunComponent.bFinishedMove = false;
            tweenWorkerRunComponent.myActorWorkerComponent = evt.myEntity.getComponent<ActionCleanupComponent>(ActionCleanupComponent.TypeId);

            roleComponent.blackboard.setBoolVar(SystemStrings.str_IsRunningToWork, true);
            GameContext.eventBus.fireEvent(new WorkerRunningToEntity(worker, actorRole, evt.myEntity));

            return true;
        }

        /// <summary>
        /// Returns true with the target's desired position and an empty box when the target's
        /// descriptor has no WorkerBaseFeature under the worker-base key. atPlace then tests only a
        /// square of DIST around that point, which for a target at (3,4) spans x 2.92 to 3.08.
        /// Returns false with zeroed outputs otherwise.
        /// </summary>
        private static bool getTargetForUnitWithoutBase(Entity target, out Vector2 targetPosition, out Bounds boundsTarget)
        {
            ActionCleanupComponent acTarget = target.getComponent<ActionCleanupComponent>(ActionCleanupComponent.TypeId);
            
            if (!(acTarget.myGameObjectDescriptor.getFeature(SystemStrings.str_workerBase) is WorkerBaseFeature))
            {
                targetPosition = BlockerComponent.getDesiredPosition(target, null);
                boundsTarget = new Bounds();
                return true;
            }

            targetPosition = Vector2.zero;
            boundsTarget = new Bounds();
            return false;
        }

        /// <summary>
        /// Looks for the first hit on the part's own collider and returns the part's alpha test for
        /// it. Returns false if the part was not hit.
        /// </summary>
        public static Boolean testAlphaForHit(RaycastHit[] raycastHits, BaseObject part)
        {
            for (Int32 i = 0; i < raycastHits.Length; i++)
            {
                RaycastHit hit = raycastHits[i];
                if (hit.collider != part.getCollider())
                {
                    continue;
                }

                return part.testAlphaForHit(hit);
            }

            return false;
        }

        /// <summary>
        /// Decides arrival in steps. It returns false for a dead target, while more than 7 path
        /// points remain, or when the target has an interaction dot. If bounds parts overlap, it
        /// shifts the worker so the parts just touch and returns true. If the target has bounds
        /// parts but none overlap opaquely, it returns false. Otherwise it checks whether the
        /// worker lies in the target's box padded by DIST.
        /// </summary>
        public static bool atPlace(Entity worker, PathFollowerComponent pfcWorker, Entity target)
        {
            if (!target.isAlive())
            {
                return false;
            }
            if (worker == null)
            {
                throw new NullArgumentException("worker cannot be null");
            }
            if (pfcWorker == null)
            {
                throw new NullArgumentException("pfcWorker cannot be null");
            }
            if (target == null)
            {
                throw new NullArgumentException("target cannot be null");
            }

            // With 20 points, a currentPos of 12 leaves 8 and fails here, while 13 leaves 7 and
            // goes on to the other tests.
            if (pfcWorker.myPath.Count - pfcWorker.currentPos > 7)
            {
                return false;
            }

            if (BlockerComponent.findDotByIdAndData(target, SystemStrings.str_interaction) != null)
            {
                return false;
            }

            TransformDataComponent2 tdcWorker = worker.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId);
            if (tdcWorker == null)
            {
                throw new NullComponentException("tdcWorker cannot be null");
            }
            Vector2 wp = BlockerComponent.getDesiredPosition(worker, null);
            TransformDataComponent2 tdcTarget = target.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId);
            if (tdcTarget == null)
            {
                throw new NullComponentException("tdcTarget cannot be null");
            }
            BaseObject maTarget = tdcTarget.getBaseObject();
            if (maTarget == null)
            {
                throw new NullComponentException("maTarget cannot be null");
            }

            bool bIntersected;
            Vector2 offsetDistance;
            if (areBoundsIntersects(maTarget, tdcWorker.getBaseObject(), out bIntersected, out offsetDistance))
            {
                // The worker is moved back by the gap between the two edge points found in
                // areBoundsIntersects, so it ends at the target's edge.
                Vector2 offset = tdcWorker.getPosition() - offsetDistance;
                tdcWorker.setPosition(offset.x, offset.y);
                tdcWorker.recalcTransform();

                return true;
            }

            // A target with bounds parts is judged only by them, and the box test below is
            // skipped.
            if (bIntersected)
            {
                return false;
            }

            Vector2 wpTarget;
            Bounds boundsTarget;
            // Targets that have a worker-base feature are tested against their frame box around
            // the desired position found with an empty string.
            if (!getTargetForUnitWithoutBase(target, out wpTarget, out boundsTarget))
            {
                wpTarget = BlockerComponent.getDesiredPosition(target, Str.Empty);
                boundsTarget = maTarget.calculateFrameAABB();
            }

            float minX = wpTarget.x + boundsTarget.min.x - DIST;
            float maxX = wpTarget.x + boundsTarget.max.x + DIST;
            float minY = wpTarget.y + boundsTarget.min.y - DIST;
            float maxY = wpTarget.y + boundsTarget.max.y + DIST;

            // DEBUG GIZMOS
            if (USE_GIZMO)
            {
                drawGizmos(minX, minY, maxY, maxX, wp);
            }

            // True if inside bounds
            if (wp.x >= minX && wp.x <= maxX && wp.y >= minY && wp.y <= maxY)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Bisects the segment from p0 to p1 with raycasts along +z. A midpoint that hits an opaque
        /// pixel of the part becomes the new p1, and any other midpoint becomes the new p0. It
        /// returns p1 once the segment is shorter than 0.05, so a segment of length 1 takes 5
        /// halvings to reach 0.03125.
        /// </summary>
        private static Vector2 findPartBoundsIntersection(BaseObject part, Vector2 p0, Vector2 p1)
        {
            for (;;)
            {
                Vector2 diff = p1 - p0;
                if (diff.magnitude < 0.05f)
                {
                    return p1;
                }

                Vector2 middle = p0 + diff / 2f;
                RaycastHit[] raycastHitsMiddle = Physics.RaycastAll(new Vector3(middle.x, middle.y, 0f), DIRECTION, Single.PositiveInfinity);
                if (testAlphaForHit(raycastHitsMiddle, part))
                {
                    p1 = middle;
                }
                else
                {
                    p0 = middle;
                }
            }
        }

        /// <summary>
        /// For each pair of bounds parts whose boxes overlap, it finds the actor's edge on the line
        /// from the target part's centre toward the actor part's centre. If that edge point is
        /// opaque on the target part, it finds the target's edge from the other side and returns
        /// their difference. The first such pair wins. bCheckedByBounds is set as soon as the
        /// target has any bounds part.
        /// </summary>
        private static bool areBoundsIntersects(BaseObject target, BaseObject actor, out bool bCheckedByBounds, out Vector2 offsetPoint)
        {
            offsetPoint = Vector2.zero;
            bCheckedByBounds = false;

            List<SequencePart> partsTarget = target.getParts();
            for (Int32 j = 0; j < partsTarget.Count; j++)
            {
                BaseObject partTarget = partsTarget[j].mySequencePart;
                if (partTarget.PartType != PartTypeEnum.bounds)
                {
                    continue;
                }

                bCheckedByBounds = true;
                Bounds bTarget = partTarget.calculateMaxAABB();

                List<SequencePart> partsActor = actor.getParts();
                for (Int32 k = 0; k < partsActor.Count; k++)
                {
                    BaseObject partActor = partsActor[k].mySequencePart;
                    if (partActor.PartType != PartTypeEnum.bounds)
                    {
                        continue;
                    }

                    Bounds bActor = partActor.calculateMaxAABB();

                    Vector2 wp0 = partActor.transform.position;
                    Vector2 wp1 = partTarget.transform.position;
                    if (BaseObject.areIntersected(wp0, bActor, wp1, bTarget))
                    {
                        // The bisection starts at the target part's centre and ends at the actor
                        // part's centre, so the result lies near the actor part's edge that faces
                        // the target.
                        Vector2 pointIntersection = findPartBoundsIntersection(partActor, wp1, wp0);

                        RaycastHit[] raycastHitsPoint = Physics.RaycastAll(new Vector3(pointIntersection.x, pointIntersection.y, 0f), DIRECTION, Single.PositiveInfinity);
                        if (testAlphaForHit(raycastHitsPoint, partTarget))
                        {
                            Vector2 pointIntersection2 = findPartBoundsIntersection(partTarget, wp0, wp1);
                            offsetPoint = pointIntersection - pointIntersection2;
                            return true;
                        }
                    }
                }
            }

            return false;
        }
        
        /// <summary>
        /// Replaces the previous drawing with a red rectangle for the test box and a short yellow
        /// diagonal at the worker position.
        /// </summary>
        private static void drawGizmos(float minX, float minY, float maxY, float maxX, Vector2 workerPosition2)
        {
            for (int i = 0; i < _lineRenderers.Count; i++)
            {
                GameObject.Destroy(_lineRenderers[i]);
            }
            _lineRenderers.Clear();

            const float lineWidth =  0.02f;
            var minVector3 = new Vector3(minX, minY, 0f);
            var negativeYVector3 = new Vector3(minX, maxY, 0f);
            var maxVector3 = new Vector3(maxX,  maxY, 0f);
            var positiveXVector3 = new Vector3(maxX,  minY, 0f);

            var lr1 = DrawUtils.createLine(minVector3, negativeYVector3, lineWidth, lineWidth);
            lr1.sharedMaterial = new Material(Shader.Find("Unlit/Color"));
            lr1.sharedMaterial.color = Color.red;
            _lineRenderers.Add(lr1);

            var lr2 = DrawUtils.createLine(negativeYVector3, maxVector3, lineWidth, lineWidth);
            lr2.sharedMaterial = new Material(Shader.Find("Unlit/Color"));
            lr2.sharedMaterial.color = Color.red;
            _lineRenderers.Add(lr2);

            var lr3 = DrawUtils.createLine(maxVector3, positiveXVector3, lineWidth, lineWidth);
            lr3.sharedMaterial = new Material(Shader.Find("Unlit/Color"));
            lr3.sharedMaterial.color = Color.red;
            _lineRenderers.Add(lr3);

            var lr4 = DrawUtils.createLine(positiveXVector3, minVector3, lineWidth, lineWidth);
            lr4.sharedMaterial = new Material(Shader.Find("Unlit/Color"));
            lr4.sharedMaterial.color = Color.red;
            _lineRenderers.Add(lr4);

            var minVectorWorker = new Vector3(workerPosition2.x - 0.01f, workerPosition2.y - 0.01f, 0f);
            var maxVectorWorker = new Vector3(workerPosition2.x + 0.01f, workerPosition2.y + 0.01f, 0f);

            var lrWorkerIndicator = DrawUtils.createLine(minVectorWorker, maxVectorWorker, 0.05f, 0.05f);
            lrWorkerIndicator.sharedMaterial = new Material(Shader.Find("Unlit/Color"));
            lrWorkerIndicator.sharedMaterial.color = Color.yellow;
            _lineRenderers.Add(lrWorkerIndicator);
        }
        #endregion PROCESSOR
    }
}
