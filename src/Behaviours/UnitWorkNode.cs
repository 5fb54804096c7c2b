/*
 * Behaviour-tree node that runs one worker's share of a queued job, returning Running until the
 * job ends. Jobs flagged as actor work go through DoActorWork. There each worker registers on
 * arrival and the last arrival starts the shared timer and progress bar. Each tick advances the
 * target's percentage, and when time is up every worker plays out its animation before one worker
 * tears the job down. Other jobs go through DoSimpleWork, which only announces arrival and waits
 * for cancellation. State lives in the WorkState maps of worker and target and in the blackboard
 * stack entry, and progress bars are pooled and tracked in a static set.
 */
using System.Collections.Generic;
using App.Settings;
using LevelEditing;
using Synchronization;
using ni;
using ni.ai.b3;
using ni.animation.mesh;
using ni.events;
using ni.game;
using ni.game.based;
using ni.game.logic;
using ni.game.logic.actions;
using ni.game.logic.features;
using ni.game.logic.workqueue;
using ni.game.spots;
using ni.game.units;
using ni.ui;
using ni.utils;
using ni.utils.math;
using ni.utils.str;
using UnityEngine;

namespace Behaviours
{
	public class UnitWorkNode : Node
	{
		/// <summary>
		/// Created once through a static field. It returns every tracked progress bar to the pool
		/// when a trigger reports level completion or the level unloads, so bars left by unfinished
		/// jobs are not kept active.
		/// </summary>
		private class ProgressBarCleaner
		{
			public ProgressBarCleaner()
			{
				GameContext.eventBus.registerListener<TriggerCompletedEvent>(this.OnTriggerCompleted);
				GameContext.eventBus.registerListener<LevelUnLoadedEvent>(this.OnLevelUnloaded);
			}

			private void ReleaseAll()
			{
				// Each bar is deactivated before it is pooled. The set is cleared only after the
				// loop, because it cannot be changed while it is iterated.
				foreach (ProgressBarControl progressBar in UnitWorkNode.activeProgressBars)
				{
					progressBar.setActive(false);
					ProgressBarControl.pushToPool(progressBar);
				}
				UnitWorkNode.activeProgressBars.Clear();
			}

			private void OnTriggerCompleted(TriggerCompletedEvent triggerEvent)
			{
				string triggerAction = triggerEvent.TRIGGER_ACTION;
				if (triggerAction == "levelCompleted")
				{
					this.ReleaseAll();
				}
			}

			private void OnLevelUnloaded(LevelUnLoadedEvent unloadedEvent)
			{
				this.ReleaseAll();
			}
		}

		/// <summary>
		/// Per-call bundle of what one DoActorWork call needs. Actor holds the job's target entity,
		/// ActorState the worker's WorkState and TargetState the target's. Its methods are handed
		/// out as callbacks and act on the objects captured in that call.
		/// </summary>
		private sealed class WorkContext
		{
			public GameEntity Actor;

			public WorkState ActorState;

			public WorkState TargetState;

			public Str roleName;

			public MeshAnimator animator;

			public AnimationFinalizer finishState;

			/// <summary>
			/// Runs as the callback of the work-completed feature. It reuses the particle effect
			/// cached on the target's ParticleHolder, creating and caching it on first use and
			/// restarting it otherwise. It then places the effect at the target's position moved
			/// 300 units back on z. A target without a ParticleHolder gets no effect.
			/// </summary>
			public void ShowCompletionEffect()
			{
				global::e.TransformDataComponent2 transformData = this.Actor.getComponent<global::e.TransformDataComponent2>(global::e.TransformDataComponent2.TypeId);
				ParticleHolder particleHolder = this.Actor.getComponent<ParticleHolder>(ParticleHolder.TypeId);
				if (particleHolder != null)
				{
					ParticlesObject particles = particleHolder.get(SystemStrings.str_workCompleted);
					if (particles == null)
					{
						particles = ParticlesEffects.upwardSpray(UnitWorkNode.winStarEffectName, UnitWorkNode.idleAnimationName);
						particles.play();
						particleHolder.set(SystemStrings.str_workCompleted, particles);
					}
					else
					{
						particles.stop();
						particles.play();
					}
					Vector3 position = transformData.getBaseObject().transform.position;
					particles.transform.position = new Vector3(position.x, position.y, position.z - 300F);
				}
			}

			/// <summary>
			/// Callback of AnimationFinalizer.Finish. When the worker still has a saved work FPS,
			/// it clears the worker's role counter on the target, restores that FPS and drops the
			/// saved value. It then marks the finalizer complete and the worker stopped, which the
			/// next DoActorWork tick picks up.
			/// </summary>
			public void RestoreSequence()
			{
				if (this.ActorState.values.containsKey(UnitWorkNode.originalWorkFpsKey))
				{
					this.TargetState.values.set(this.roleName, null);
					this.animator.setCurrentSequenceFPS(TypeConvert.asInt(this.ActorState.values.get(UnitWorkNode.originalWorkFpsKey)));
					this.ActorState.values.remove(UnitWorkNode.originalWorkFpsKey);
				}
				this.finishState.Complete();
				this.ActorState.values.set(SystemStrings.str_workingProcess, SystemStrings.str_stopped);
			}
		}

		/// <summary>
		/// Constructing the cleaner registers its event listeners once for the whole type.
		/// </summary>
		private static UnitWorkNode.ProgressBarCleaner cleaner = new UnitWorkNode.ProgressBarCleaner();

		/// <summary>
		/// Every progress bar taken from the pool and not yet returned, so ProgressBarCleaner can
		/// release them in bulk.
		/// </summary>
		private static readonly HashSet<ProgressBarControl> activeProgressBars = new HashSet<ProgressBarControl>();

		private static readonly Str originalWorkFpsKey = Str.create("originalWorkFPS");

		private static readonly Str workProgressBarKey = Str.create("workProgressBar");

		private static readonly Str lastTimeSnapshotKey = Str.create("lastTimeSnapshot");

		private static readonly Str winStarEffectName = Str.create("winstar");

		private static readonly Str idleAnimationName = Str.create("idle0");

		/// <summary>
		/// Scratch set reused for the interaction dots of each role; it is cleared before each use.
		/// </summary>
		private readonly global::C.BoolFlagSet<Dot> dotBuffer;

		public UnitWorkNode(): base("UnitWorkNode")
		{
			this.dotBuffer = new global::C.BoolFlagSet<Dot>(8);
		}

		/// <summary>
		/// Turns the actor toward the middle of the target's largest bounding box, offset by the
		/// target's transform x and y. For bounds x from 2 to 6 and a transform x of 10, the
		/// point's x is 6 - 2 + 10 = 14.
		/// </summary>
		private void RotateToTargetCenter(global::a.Entity actor, global::a.Entity target)
		{
			global::e.TransformDataComponent2 transformData = target.getComponent<global::e.TransformDataComponent2>(global::e.TransformDataComponent2.TypeId);
			Bounds bounds = transformData.getBaseObject().calculateMaxAABB();
			float minX = bounds.min.x;
			float maxX = bounds.max.x;
			float minY = bounds.min.y;
			float maxY = bounds.max.y;
			Vector2 center = new Vector2(maxX - (maxX - minX) / 2F + transformData.x, maxY - (maxY - minY) / 2F + transformData.y);
			EntityUtils.rotateEntityToPoint(actor, center);
		}

		/// <summary>
		/// A negative orientationCamera means no fixed camera, so the actor faces the target's
		/// centre instead. A dot rotation is skipped when its dot name is null or empty. The steps
		/// that turn the actor run before the steps that turn the target.
		/// </summary>
		private void OrientActors(GameEntity actor, GameEntity target, int orientationCamera, bool rotateTargetToActor, Str rotateActorToTargetDot, Str rotateTargetToActorDot)
		{
			if (!Str.isNullOrEmpty(rotateActorToTargetDot))
			{
				EntityUtils.rotateEntityToPoint(actor, (Vector2)BlockerComponent.getDot(target, rotateActorToTargetDot));
			}
			if (orientationCamera >= 0)
			{
				EntityUtils.setCamera(actor, orientationCamera);
			}
			else
			{
				this.RotateToTargetCenter(actor, target);
			}
			if (rotateTargetToActor)
			{
				this.RotateToTargetCenter(target, actor);
			}
			if (!Str.isNullOrEmpty(rotateTargetToActorDot))
			{
				EntityUtils.rotateEntityToPoint(target, (Vector2)BlockerComponent.getDot(actor, rotateTargetToActorDot));
			}
		}

		/// <summary>
		/// Called every tick for each worker on the job. The blackboard stack entry's myInt is 0
		/// until the worker's first call and then holds its arrival number, which decides who
		/// starts and who ends the shared work.
		/// </summary>
		private NodeResult DoActorWork(GameEntity worker, Blackboard blackboard, NodeResult status = NodeResult.Running)
		{
			UnitWorkNode.WorkContext context = new UnitWorkNode.WorkContext();
			Blackboard.StackEntry currentNode = blackboard.getCurrentNode();
			context.ActorState = worker.getComponent<WorkState>(WorkState.TypeId);
			global::e.SpeedComponent speed = worker.getComponent<global::e.SpeedComponent>(global::e.SpeedComponent.TypeId);
			AddEntityToQueueEvent queueEvent = speed.myAddEntityToQueueEvent;
			// Actor here is the job's target entity, not the worker.
			context.Actor = queueEvent.myEntity;
			ActorWorkFeature workFeature = queueEvent.myActorWorkFeature;
			List<Str> actorRoles = workFeature.getActorRoles();
			context.TargetState = context.Actor.getComponent<WorkState>(WorkState.TypeId);
			MeshAnimatorComponent animatorComponent = worker.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.TypeId);
			context.animator = animatorComponent.getMeshAnimator();
			ActionCleanupComponent workerCleanup = worker.getComponent<ActionCleanupComponent>(ActionCleanupComponent.TypeId);
			context.roleName = workerCleanup.myGameObjectDescriptor.getRole();
			ActionCleanupComponent targetCleanup = context.Actor.getComponent<ActionCleanupComponent>(ActionCleanupComponent.TypeId);
			float workTime = workFeature.getWorkTime();
			float workTimeCoeff = GameContext.getGame().getWorkTimeCoeff(context.Actor);
			// Worked example: a work time of 4000, a coefficient of 1.5 and a job speed of 1 give
			// 4000 * 1.5 * 1 / 1000 = 6 units of timer time. A zero result skips the progress bar
			// and ends work on the first timed tick.
			float totalWorkTime = workTime * workTimeCoeff * speed.getJobSpeed() / 1000F;
			if (currentNode.myInt == 0)
			{
				// The target keeps one counter per role. It picks which ActorData entry this
				// worker uses and is then bumped, so the next worker of the same role gets the
				// next entry: the second worker of a role reads entry 1.
				if (context.TargetState.values.get(context.roleName) == null)
				{
					context.TargetState.values.set(context.roleName, 0);
				}
				ActorData actorData = workFeature.getActorData(context.roleName, (int)context.TargetState.values.get(context.roleName));
				context.TargetState.values.set(context.roleName, (int)context.TargetState.values.get(context.roleName) + 1);
				// The arrival number comes from the shared counter on the queue event, so the
				// first worker gets 1.
				currentNode.myInt = ++queueEvent.myWorkersAtWorkPlace;
				// Only the first arrival clears the check mark and flags the target as under
				// construction.
				if (currentNode.myInt == 1)
				{
					UnitWorkQueue.removeCheckMark(context.Actor, false);
					EntityUtils.setUnderConstruction(context.Actor, true);
				}
				// Only the arrival that brings the count to the total actor amount starts the job.
				// It stamps the start time, zeroes the percentage and runs the before-work actions
				// for every queued worker and for the target. It also unbinds the target unless
				// that is blocked, and shows a progress bar.
				if (currentNode.myInt == queueEvent.getTotalActorsAmount())
				{
					context.TargetState.values.set(UnitWorkNode.lastTimeSnapshotKey, global::a.AppBootstrap.getTime(true));
					context.TargetState.values.set(SystemStrings.str_workPercentage, 0F);
					GameContext.eventBus.fireEvent<BeforeWorkOnItemEvent>(new BeforeWorkOnItemEvent(context.Actor));
					for (int i = 0; i < actorRoles.Count; i++)
					{
						List<GameEntity> list = queueEvent.getWorkers(actorRoles[i]);
						if (list != null)
						{
							for (int j = 0; j < list.Count; j++)
							{
								workFeature.doActionsBeforeWorkWorker(list[j], actorRoles[i]);
							}
						}
					}
					if (!workFeature.isUnbindBlocked())
					{
						targetCleanup.myGameObjectDescriptor.unbind(context.Actor);
					}
					workFeature.doActionsBeforeWorkTarget(context.Actor, null);
					if (totalWorkTime > 0F && workFeature.isProgressBarVisible())
					{
						UnitWorkNode.CreateProgressBar(worker, context.TargetState, animatorComponent);
					}
					GameContext.eventBus.fireEvent<StartWorkOnItemEvent>(new StartWorkOnItemEvent(context.Actor));
				}
				// Every worker, whatever its arrival order, switches to its role's work sequence
				// and records the work and finish sequences, so later ticks can tell when the work
				// animation has ended.
				context.animator.setSequence(actorData.myActorSequence, SequenceSwitchType.Normal);
				context.ActorState.values.set(SystemStrings.str_actorSequenceOnWork, actorData.myActorSequence);
				context.ActorState.values.set(SystemStrings.str_actorSequenceOnFinish, actorData.myActorSequenceOnFinish);
				float currentSequenceFPS = context.animator.getCurrentSequenceFPS();
				// The animation slows as job speed grows, in the same way the work time lengthens:
				// 24 FPS at job speed 2 becomes 12. The original rate is saved so it can be
				// restored.
				context.animator.setCurrentSequenceFPS((int)(currentSequenceFPS / speed.getJobSpeed()));
				// Clearing the process marker puts the worker in the timing phase below.
				context.ActorState.values.remove(SystemStrings.str_workingProcess);
				context.ActorState.values.set(originalWorkFpsKey, currentSequenceFPS);
				this.OrientActors(worker, context.Actor, actorData.myOrientationCamera, actorData.myRotateTargetToActor, actorData.myRotateActorToTargetDot, actorData.myRotateTargetToActorDot);
				// The finish sequence, and whether the role's result is a bag, are handed to the
				// blackboard for later nodes.
				blackboard.setStringVar(SystemStrings.str_actorSequenceOnFinish, actorData.myActorSequenceOnFinish.String);
				blackboard.setBoolVar(SystemStrings.str_actorBagOnFinish, actorData.myResult == SystemStrings.str_bagResult);
				if (!string.IsNullOrEmpty(workFeature.soundPath))
				{
					// Sound during action is started with a count of 0 and stopped when timing
					// ends; otherwise mySoundCount is passed.
					if (workFeature.mySoundDuringAction)
					{
						PlaySoundAction.processAudioSource(worker, workFeature.soundPath, 0, workFeature.mySoundDelayBetweenSounds, workFeature.mySoundLabel, -1);
					}
					else
					{
						PlaySoundAction.processAudioSource(worker, workFeature.soundPath, workFeature.mySoundCount, workFeature.mySoundDelayBetweenSounds, workFeature.mySoundLabel, -1);
					}
				}
			}
			// Every worker returns Running here until all workers of the job are at the work
			// place.
			if (queueEvent.myWorkersAtWorkPlace != workFeature.getTotalActorsCount())
			{
				return NodeResult.Running;
			}
			Str workingProcess = (Str)context.ActorState.values.get(SystemStrings.str_workingProcess);
			// Stopping means the finish animation is running. Once the animator no longer plays
			// the work sequence, the worker's FPS and role counter are restored as in
			// RestoreSequence and the worker is marked stopped.
			if (workingProcess == SystemStrings.str_stopping)
			{
				if (context.animator.getCurrentSequenceName(true) != context.ActorState.values.get(SystemStrings.str_actorSequenceOnWork))
				{
					if (context.ActorState.values.containsKey(UnitWorkNode.originalWorkFpsKey))
					{
						context.TargetState.values.set(context.roleName, null);
						context.animator.setCurrentSequenceFPS(TypeConvert.asInt(context.ActorState.values.get(UnitWorkNode.originalWorkFpsKey)));
						context.ActorState.values.remove(UnitWorkNode.originalWorkFpsKey);
					}
					context.ActorState.values.set(SystemStrings.str_workingProcess, SystemStrings.str_stopped);
				}
				return NodeResult.Running;
			}
			// Once stopped, only the worker whose arrival number equals the total actor count
			// finishes the job; the others succeed at once.
			if (workingProcess == SystemStrings.str_stopped)
			{
				if (currentNode.myInt != workFeature.getTotalActorsCount())
				{
					return NodeResult.Success;
				}
				context.TargetState.values.remove(SystemStrings.str_acceptedForWork);
				UnitWorkNode.RemoveProgressBar(context.TargetState);
				FeatureBase workCompletedFeature = workFeature.getWorkCompletedFeature();
				if (workCompletedFeature == null)
				{
					workCompletedFeature = targetCleanup.myGameObjectDescriptor.getFeature(SystemStrings.str_workCompleted);
				}
				// For each role, the interaction dots named in the role's first ActorData entry
				// are freed on the target's blocker.
				for (int i = 0; i < workFeature.getActorRoles().Count; i++)
				{
					this.dotBuffer.clear();
					BlockerComponent blocker = context.Actor.getComponent<BlockerComponent>(BlockerComponent.TypeId);
					blocker.getVectors(workFeature.getActorData(workFeature.getActorRoles()[i], 0).myInteractionDot, this.dotBuffer);
					for (int j = 0; j < this.dotBuffer.size(); j++)
					{
						blocker.freeDot(this.dotBuffer.get(j).myId);
					}
				}
				EntityUtils.setUnderConstruction(context.Actor, false);
				if (workCompletedFeature != null)
				{
					// The completion effect is shown once the feature's actions call back.
					workCompletedFeature.doActions(context.Actor, new ActionCallback(context.ShowCompletionEffect));
				}
				FeatureBase returnedToBaseFeature = workFeature.getReturnedToBaseFeature();
				if (returnedToBaseFeature == null)
				{
					returnedToBaseFeature = targetCleanup.myGameObjectDescriptor.getFeature(SystemStrings.str_returnedToBase);
				}
				if (returnedToBaseFeature != null)
				{
					context.ActorState.values.set(SystemStrings.str_returnedToBase, returnedToBaseFeature);
				}
				context.TargetState.values.remove(SystemStrings.str_workPercentage);
				GameContext.eventBus.fireEvent<FinishWorkOnItemEvent>(new FinishWorkOnItemEvent(worker, context.Actor));
				return NodeResult.Success;
			}
			// Timing phase. Worked example: a total of 6, a stored percentage of 0.25 and 1.5
			// elapsed since the last snapshot give 6 * 0.75 - 1.5 = 3 remaining, and a new
			// percentage of 1 - 3 / 6 = 0.5.
			object percentageValue = context.TargetState.values.get(SystemStrings.str_workPercentage);
			object snapshotValue = context.TargetState.values.get(UnitWorkNode.lastTimeSnapshotKey);
			float percentage = (percentageValue == null) ? 0F : (float)percentageValue;
			float now = global::a.AppBootstrap.getTime(true);
			float remainingTime = totalWorkTime * (1F - percentage) - (now - (float)snapshotValue);
			if (remainingTime > 0F)
			{
				// Only the last-arriving worker writes the percentage and snapshot, so progress
				// advances once per tick and not once per worker.
				if (currentNode.myInt == workFeature.getTotalActorsCount())
				{
					float value = 1F - remainingTime / totalWorkTime;
					context.TargetState.values.set(SystemStrings.str_workPercentage, value);
					context.TargetState.values.set(UnitWorkNode.lastTimeSnapshotKey, now);
					UnitWorkNode.SetProgress(context.TargetState, value);
				}
				return NodeResult.Running;
			}
			// Time is up. The worker enters stopping, and its finalizer plays out the animation
			// and calls RestoreSequence when done.
			context.ActorState.values.set(SystemStrings.str_workingProcess, SystemStrings.str_stopping);
			if (workFeature.mySoundDuringAction)
			{
				PlaySoundAction.stopAudioSource(worker, workFeature.mySoundLabel);
			}
			context.finishState = worker.getComponent<AnimationFinalizer>(AnimationFinalizer.TypeId);
			context.finishState.Finish(new ActionCallback(context.RestoreSequence), SequenceSwitchType.Normal);
			return NodeResult.Running;
		}

		private NodeResult DoSimpleWork(GameEntity worker, Blackboard blackboard, NodeResult status = NodeResult.Running)
		{
			WorkState state = worker.getComponent<WorkState>(WorkState.TypeId);
			global::e.SpeedComponent speed = worker.getComponent<global::e.SpeedComponent>(global::e.SpeedComponent.TypeId);
			GameEntity workerEntity = speed.myAddEntityToQueueEvent.myEntity;
			if ((Str)state.values.get(SystemStrings.str_workingProcess) != SystemStrings.str_arrived)
			{
				GameContext.eventBus.fireEvent<WorkerArrivedEvent>(new WorkerArrivedEvent(worker, workerEntity));
				state.values.set(SystemStrings.str_workingProcess, SystemStrings.str_arrived);
			}
			if (speed.isWorkCancelled)
			{
				state.values.remove(SystemStrings.str_workingProcess);
				return NodeResult.Success;
			}
			return NodeResult.Running;
		}

		public override NodeResult doJob(GameEntity entity, Blackboard blackboard, NodeResult status = NodeResult.Running)
		{
			if (entity.getComponent<global::e.SpeedComponent>(global::e.SpeedComponent.TypeId).myAddEntityToQueueEvent.myIsActorWorkFeature)
			{
				return this.DoActorWork(entity, blackboard, status);
			}
			return this.DoSimpleWork(entity, blackboard, status);
		}

		/// <summary>
		/// Returns the target's bar to the pool and forgets it; does nothing when no bar was
		/// created.
		/// </summary>
		private static void RemoveProgressBar(WorkState state)
		{
			ProgressBarControl progressBarControl = state.values.get(UnitWorkNode.workProgressBarKey) as ProgressBarControl;
			if (progressBarControl != null)
			{
				UnitWorkNode.activeProgressBars.Remove(progressBarControl);
				progressBarControl.setActive(false);
				ProgressBarControl.pushToPool(progressBarControl);
				state.values.remove(UnitWorkNode.workProgressBarKey);
			}
		}

		public static ProgressBarControl GetProgressBar(WorkState state)
		{
			return state.values.get(UnitWorkNode.workProgressBarKey) as ProgressBarControl;
		}

		private static void SetProgress(WorkState state, float value)
		{
			ProgressBarControl progressBarControl = UnitWorkNode.GetProgressBar(state);
			if (progressBarControl != null)
			{
				progressBarControl.setValue(value, false);
			}
		}

		/// <summary>
		/// Takes a bar from the pool, tracks it and stores it on the target's WorkState. It places
		/// the bar at the worker's current frame top plus 0.08, with x and y rounded to two digits
		/// and z set 90 plus the bar's zIndex below the grid layer.
		/// </summary>
		private static void CreateProgressBar(GameEntity worker, WorkState targetState, MeshAnimatorComponent animatorComponent)
		{
			ProgressBarControl fromPool = ProgressBarControl.getFromPool("UnitWorkProgressBarControl");
			UnitWorkNode.activeProgressBars.Add(fromPool);
			fromPool.setActive(true);
			targetState.values.set(UnitWorkNode.workProgressBarKey, fromPool);
			global::e.TransformDataComponent2 component = worker.getComponent<global::e.TransformDataComponent2>(global::e.TransformDataComponent2.TypeId);
			float topY = animatorComponent.getMeshAnimator().getFrameTopY(component) + 0.08F;
			LevelObject levelObject = LevelObject.getLevelObject();
			fromPool.transform.position = new Vector3(NIMathUtils.roundXdigits(component.x, 2), NIMathUtils.roundXdigits(topY, 2), levelObject.getGridLayer().transform.position.z - 90F - fromPool.zIndex);
		}
	}
}
