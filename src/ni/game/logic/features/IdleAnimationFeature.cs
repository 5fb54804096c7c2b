/*
 * Plays extra idle animations on a parked entity while its base animation is showing. Each
 * configured animation has its own self-rescheduling job with a random delay. The job handle is
 * kept in the entity's WorkState under a per-animation key, so a newer job replaces an older one
 * and unbind can cancel it. An animation returns to the base either after a fixed idle time,
 * through a second job stored under a shared key, or after a number of completed loops counted by
 * an end-of-animation hook.
 */
using App.Settings;
using Behaviours;
using C;
using LevelEditing;
using ni.animation.mesh;
using ni.serialization;
using ni.utils.str;
using Synchronization;
using ni.utils.math;

namespace ni.game.logic.features
{
    public class IdleAnimationFeature : FeatureBase
    {
        /// <summary>
        /// idleCurrentCount is the only field that changes after loading; it counts calls of the
        /// end-of-animation hook.
        /// </summary>
        public class Animation
        {
            public utils.str.Str name;

            public int idleTime;

            public int idleCount;

            public int idleCurrentCount;

            public utils.str.Str animId;

            public int rMin;

            public int rMax;
        }

        private static readonly Str cancelIdle = Str.create("cancelIdle");

        private readonly BoolFlagSet<Animation> myAnimations = new BoolFlagSet<Animation>(8);

        private Str myBaseAnimation;

        /// <summary>
        /// Stays at the enum's default value unless "skipBaseIn" is true, in which case returns to
        /// the base animation use Force.
        /// </summary>
        private SequenceSwitchType mySkipBaseIn;

        public override void loadFromJson(JsonSerializer json)
        {
            base.loadFromJson(json);
            myBaseAnimation = json.getStr("base");
            if (json.getBool("skipBaseIn", false))
            {
                mySkipBaseIn = SequenceSwitchType.Force;
            }

            var animations = json.getArray("animations");
            if (animations != null)
            {
                for (int i = 0; i < animations.size(); i++)
                {
                    var animation = animations.getItem(i);
                    var idleAnimation = new Animation();
                    // The key is built from the array index, so the third entry gets "idleAnim.2",
                    // which keys its job in the WorkState.
                    idleAnimation.animId = Str.create("idleAnim." + i);
                    idleAnimation.name = animation.getStr("name");
                    idleAnimation.idleTime = animation.getInt("idleTime");
                    idleAnimation.idleCount = animation.getInt("idleCount");
                    idleAnimation.rMin = animation.getInt("randMin");
                    idleAnimation.rMax = animation.getInt("randMax");
                    myAnimations.add(idleAnimation);
                }
            }
        }

        private void queue(GameEntity entity, MeshAnimatorComponent mac, Animation animation, WorkState bbc)
        {
            // The delay is drawn by randomNormal between randMin and randMax.
            var job = GameContext.gameplayJobManager.schedule(NIMathUtils.randomNormal(animation.rMin, animation.rMax), () =>
            {
                // The switch happens only when the base sequence is current and the parked marker
                // is set; in every case the job queues itself again at the end.
                if (mac.getMeshAnimator().getCurrentSequenceName() == myBaseAnimation && entity.getComponent<WorkState>(WorkState.TypeId).values.get(SystemStrings.str_worker_parked) != null)
                {
                    var deltaTimeUpdaterComponent = entity.getComponent<AnimationFinalizer>(AnimationFinalizer.TypeId);
                    // The sequence change goes through AnimationFinalizer's Finish and Complete
                    // pair instead of being set directly.
                    deltaTimeUpdaterComponent.Finish(() =>
                    {
                        mac.getMeshAnimator().setSequence(animation.name);
                        deltaTimeUpdaterComponent.Complete();
                    }, SequenceSwitchType.Normal);
                    if (animation.idleTime > 0)
                    {
                        // With a positive idleTime, this job returns to the base after that time,
                        // but only if the idle animation is still the current sequence.
                        var cancelIdleJob = GameContext.gameplayJobManager.schedule(animation.idleTime, () =>
                        {
                            if (mac.getMeshAnimator().getCurrentSequenceName() == animation.name)
                            {
                                deltaTimeUpdaterComponent.Finish(() =>
                                {
                                    mac.getMeshAnimator().setSequence(myBaseAnimation, mySkipBaseIn);
                                    deltaTimeUpdaterComponent.Complete();
                                }, SequenceSwitchType.Normal);
                            }
                        }, "cancelIdleAnimation");
                        // Stored under one key shared by all animations, so unbind cancels only
                        // the latest such job.
                        bbc.values.set(cancelIdle, cancelIdleJob);
                    }
                    else
                    {
                        mac.getMeshAnimator().setEndAnimationHook(() =>
                        {
                            animation.idleCurrentCount++;
                            // The counter is compared with twice idleCount: with idleCount 3 the
                            // base returns on the sixth hook call, and the counter restarts at 0.
                            if (animation.idleCurrentCount >= animation.idleCount * 2)
                            {
                                animation.idleCurrentCount = 0;
                                mac.getMeshAnimator().setSequence(myBaseAnimation, mySkipBaseIn);
                            }
                        });
                    }
                }
                queue(entity, mac, animation, bbc);
            }, animation.animId.String);
            // Any job still stored for this animation is cancelled before the new handle replaces
            // it, so at most one pending job per animation is tracked.
            var cancelJob = bbc.values.get(animation.animId) as ScheduledJob;
            if (cancelJob != null)
            {
                GameContext.gameplayJobManager.cancel(cancelJob);
            }

            bbc.values.set(animation.animId, job);
        }

        public override void bind(GameEntity entity)
        {
            base.bind(entity);
            var mac = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.TypeId);
            var bbc = entity.getComponent<WorkState>(WorkState.TypeId);
            // Starts one independent cycle per configured animation; with no animations nothing is
            // scheduled.
            for (int i = 0; i < myAnimations.size(); i++)
            {
                var animation = myAnimations.get(i);
                queue(entity, mac, animation, bbc);
            }
        }

        public override void unbind(GameEntity entity)
        {
            WorkState blackboardComponent = entity.getComponent<WorkState>(WorkState.TypeId);
            for (int i = 0; i < myAnimations.size(); i++)
            {
                Animation animation = myAnimations.get(i);
                var cancelJob = blackboardComponent.values.get(animation.animId) as ScheduledJob;
                if (cancelJob != null)
                {
                    GameContext.gameplayJobManager.cancel(cancelJob);
                    blackboardComponent.values.remove(animation.animId);
                }
            }

            // Keys are removed after cancelling, so a later bind starts from empty slots.
            var job = blackboardComponent.values.get(cancelIdle) as ScheduledJob;
            if (job != null)
            {
                GameContext.gameplayJobManager.cancel(job);
                blackboardComponent.values.remove(cancelIdle);
            }

            base.unbind(entity);
        }
    }
}
