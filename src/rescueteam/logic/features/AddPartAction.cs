/*
 * Two data-driven actions that alter the sub-meshes (parts) attached to an entity's mesh animator.
 * Each reads its settings in loadFromJson, and process does its work only when checkAllConditions
 * passes, yet calls complete either way so the action chain continues. AddPartAction creates
 * animators from resources and attaches them at named dots of the entity's BlockerComponent,
 * optionally registering cleanup that detaches and destroys the part. ChangePartAction finds
 * existing parts by exact or partial name and changes their sequence, frame rate and visibility.
 */
using System.Collections.Generic;
using ni.serialization;
using ni.game.logic.actions;
using ni.game.logic.features;
using Behaviours;
using Synchronization;
using ni.animation.mesh;
using ni.utils.str;
using ni.game.logic;
using UnityEngine;
using ni.utils;
using LevelEditing;
using ni.game.based;
using ni.utils.math;
using ni.game.spots;
using ni.animation;
using App.Settings;
using e;

namespace rescueteam.logic.features
{
    public class AddPartAction : ActionBase
    {
        /// <summary>
        /// Key looked up in the current level's strings; a non-empty value there takes precedence
        /// over myMeshName.
        /// </summary>
        private Str myLevelString = null;
        private Str myMeshName = null;
        private Str mySequence = null;
        private Str myDot = null;
        /// <summary>
        /// When true, the dot offset is mirrored on each axis whose entity scale is negative.
        /// </summary>
        private bool ignoreFlipForDotPosition = false;
        /// <summary>
        /// When true, the single-mesh part is detached and destroyed during the feature's cleanup.
        /// </summary>
        private bool isDestroyed = false;

        public override void loadFromJson(JsonSerializer json)
        {
            base.loadFromJson(json);
            myLevelString = json.getStr("levelString");
            myMeshName = json.getStr("meshName");
            mySequence = json.getStr("sequence");
            myDot = json.getStr("dot");
            ignoreFlipForDotPosition = json.getBool("ignoreFlipForDotPosition", false);
            isDestroyed = json.getBool("isDestroyed", false);
        }

        public override ActionBase createInstance()
        {
            return new AddPartAction();
        }

        public override void process(FeatureBase feature, GameEntity entity, ActionCallback complete)
        {
            base.process(feature, entity, complete);

            if (checkAllConditions(entity))
            {
                MeshAnimator entityMesh = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.TypeId).getMeshAnimator();
                ActionCleanupComponent cleanupComponent = entity.getComponent<ActionCleanupComponent>(ActionCleanupComponent.TypeId);

                BlockerComponent spots = entity.getComponent<BlockerComponent>(BlockerComponent.TypeId);

                // A level string such as "crateA;crateB" is split on ';' and mesh name i is
                // attached as part "part" plus i at dot "dot" plus i, so the entity needs one such
                // dot per name.
                Str levelString = LevelObject.getLevelObject().getLevelString(myLevelString);

                if (levelString != Str.Empty)
                {
                    string[] s = levelString.String.Split(';');

                    for(int i=0; i<s.Length; i++)
                    {
                        // Each level-string part plays its default sequence and copies the camera
                        // index of the entity's mesh.
                        MeshAnimator partAnimator = AnimatorRegistry.createFromResource<MeshAnimator>(Str.create(s[i]), true);
                        partAnimator.setSequence(partAnimator.getDefaultSequence());
                        partAnimator.setCameraIndex(entityMesh.getCameraIndex());

                        entityMesh.addPart(
                        Str.create("part" + i),
                        partAnimator,
                        BlockerComponent.findDotByIdAndData(entity, Str.create("dot" + i)).myPosition,
                        PartTypeEnum.normal,
                        true);
                    }
                }
                else if(!Str.isNullOrEmpty(myMeshName) && entityMesh.getPart(myMeshName) == null)
                {
                    // Reached only when the level string is empty, a mesh name is set and no part
                    // of that name exists yet, so repeated runs add it once.
                    MeshAnimator part = AnimatorRegistry.createFromResource<MeshAnimator>(myMeshName, true);

                    // A configured sequence wins; otherwise the resource's default sequence is
                    // played.
                    if (!Str.isNullOrEmpty(mySequence))
                    {
                        part.setSequence(mySequence);
                    }
                    else
                    {
                        part.setSequence(part.getDefaultSequence());
                    }

                    entityMesh.addPart(
                        myMeshName,
                        part,
                        getPartPosition(entity),
                        PartTypeEnum.normal,
                        true);

                    if (isDestroyed)
                    {
                        // Cleanup is registered only on this single-mesh path; parts added from a
                        // level string stay attached.
                        cleanupComponent.addForCleanup(feature, new ActionCallback(() =>
                        {
                            entityMesh.removePart(part);
                            // The part is detached at once but destroyed in a scheduled job, which
                            // re-checks isAlive because the part may already be gone when the job
                            // runs.
                            GameContext.jobScheduler.schedule(
                                0,
                                new JobCallback(() =>
                                {
                                    if (part.isAlive())
                                    {
                                        part.destroy();
                                    }
                                }),
                                "destroy part(AddPartAction)",
                                false,
                                0);
                        }));
                    }
                }
            }

            complete();
        }

        /// <summary>
        /// Returns the position of the dot named myDot; Vector3 is a struct, so the negation edits
        /// only a local copy. E.g. a dot at (0.5, 1, 0) on an entity with scaleX -1 yields (-0.5,
        /// 1, 0) when ignoreFlipForDotPosition is set, and (0.5, 1, 0) otherwise.
        /// </summary>
        private Vector3 getPartPosition(GameEntity entity)
        {
            TransformDataComponent2 transformData = entity.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId);
            Dot dot = BlockerComponent.findDotByIdAndData(entity, myDot);
            Vector3 dotPosition = dot.myPosition;

            if (ignoreFlipForDotPosition)
            {
                if (transformData.getScaleX() < 0)
                {
                    dotPosition.x = -dot.myPosition.x;
                }

                if (transformData.getScaleY() < 0)
                {
                    dotPosition.y = -dot.myPosition.y;
                }
            }
            
            return dotPosition;
        }
    }

    /// <summary>
    /// Applies its changes to every matching part, not only the first.
    /// </summary>
    public class ChangePartAction : ActionBase
    {
        private string myPartName;
        /// <summary>
        /// True matches part names exactly; false matches any part whose name contains myPartName.
        /// </summary>
        private bool searchFoolName = true;
        private bool isRandomFPS = false;
        /// <summary>
        /// Active state given to each matched part; true unless the JSON says otherwise.
        /// </summary>
        private bool isShow;
        private Str mySequence = null;

        public override void loadFromJson(JsonSerializer json)
        {
            base.loadFromJson(json);
            myPartName = json.getString("partName", "");
            mySequence = json.getStr("sequence");
            searchFoolName = json.getBool("searchFoolName", true);
            isRandomFPS = json.getBool("randomFPS", false);
            isShow = json.getBool("show", true);
        }

        public override ActionBase createInstance()
        {
            return new ChangePartAction();
        }

        public override void process(FeatureBase feature, GameEntity entity, ActionCallback complete)
        {
            base.process(feature, entity, complete);

            if (checkAllConditions(entity))
            {
                List<SequencePart> parts = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.TypeId).getMeshAnimator().getParts();

                if (searchFoolName)
                {
                    for (int i = 0; i < parts.Count; i++)
                    {
                        if (parts[i].mySequenceName == Str.create(myPartName))
                        {
                            MeshAnimator m = (MeshAnimator)parts[i].mySequencePart;
                            // With randomFPS, the frame rate of mySequence is set from
                            // randomNormal(10, 20) separately for each matched part, so parts can
                            // end up with different rates.
                            if (isRandomFPS)
                            {
                                m.setSequenceFPS(mySequence, NIMathUtils.randomNormal(10, 20));
                            }
                            if (!Str.isNullOrEmpty(mySequence))
                            {
                                m.setSequence(mySequence);
                            }
                            m.setActive(isShow);
                        }
                    }
                }
                else
                {
                    // The substring test uses the raw partName, which defaults to "", and an empty
                    // string is contained in every name, so then every part matches.
                    for (int i = 0; i < parts.Count; i++)
                    {
                        if (parts[i].mySequenceName.ToString().Contains(myPartName))
                        {
                            MeshAnimator m = (MeshAnimator)parts[i].mySequencePart;
                            if (isRandomFPS)
                            {
                                m.setSequenceFPS(mySequence, NIMathUtils.randomNormal(10, 20));
                            }
                            if (!Str.isNullOrEmpty(mySequence))
                            {
                                m.setSequence(mySequence);
                            }
                            m.setActive(isShow);
                        }
                    }
                }
            }

            complete();
        }
    }
}
