/*
 * Boots the rescue-team game on top of BaseBootManager. It registers feature, action, window and
 * manuscript factories, sets frame pacing, and builds UI objects that live across levels: the HUD,
 * popups, the pause window, the fireworks rocket, the loading text and the screen-edge borders. It
 * then hooks the listeners that drive navigation and level flow. Start-up runs onStartBeginProcess
 * first; onStartEndProcess then queues cursor loading, player slots, initGameLogic, initGUI and
 * started as zero-delay jobs. A level load applies shop multipliers, runs the foreword and pauses
 * until the first click, which processShortcuts detects every Update. A levelCompleted trigger
 * leads to completeLevel, which stores stars, shop points, times and found items under per-player
 * preference keys before showing the win popup.
 */
using System;
using System.Collections.Generic;
using App.Settings;
using Behaviours;
using C;
using LevelEditing;
using Synchronization;
using a;
using c;
using e;
using ni.animation;
using ni.animation.mesh;
using ni.camera;
using ni.core;
using ni.events;
using ni.game.achievements;
using ni.game.based;
using ni.game.based.text;
using ni.game.gameresources.events;
using ni.game.logic;
using ni.game.logic.actions;
using ni.game.logic.craft;
using ni.game.logic.features;
using ni.game.logic.workqueue;
using ni.game.spots;
using ni.game.tutorial;
using ni.manuscript;
using ni.ui;
using ni.utils;
using ni.utils.calc;
using ni.utils.debug;
using ni.utils.material;
using ni.utils.math;
using ni.utils.mesh;
using ni.utils.str;
using rescueteam.ai;
using rescueteam.logic;
using rescueteam.logic.actions;
using rescueteam.logic.features;
using rescueteam.manuscript;
using rescueteam.ui;
using rescueteam.ui.extra;
using UnityEngine;

namespace rescueteam
{
	/// <summary>
	/// Supplies the game-specific data model, level type, constant lookups, dialog window and
	/// work-time coefficients to the base boot manager, and reacts to its player-change, level-load
	/// and gameplay-mode events.
	/// </summary>
	public class RescueTeamBootManager : BaseBootManager
	{
		/// <summary>
		/// Level HUD created in initGameLogic and kept inactive until a loaded level initializes
		/// and shows it. It is static so the static toggle methods can reach it. The two toggle
		/// methods do nothing while it is still null.
		/// </summary>
		public static LevelMainUIWindow myLevelMainUIWindow;

		/// <summary>
		/// Parent of the top, bottom, left and right border pieces built in createOuterBorders;
		/// setOuterBordersVisible shows or hides all of them at once by toggling this one object.
		/// </summary>
		private static BaseObject myScreenBordersHolder;

		/// <summary>
		/// Opened hidden in initGameLogic; completeLevel initializes and shows it only after the
		/// afterword callback runs.
		/// </summary>
		public LevelWinPopup myLevelWinPopup;

		/// <summary>
		/// Opened hidden from one of two window layouts, picked by collector mode and level guides.
		/// The PAUSE_GAME action shows it only when no other overlay is active.
		/// </summary>
		private rescueteam.ui.UIWindowPauseObject myPauseWindow;

		/// <summary>
		/// Kept so PAUSE_GAME can refuse to open while this tooltip is on screen.
		/// </summary>
		private AchieveFoundWindow myAchieveFoundTooltip;

		/// <summary>
		/// Kept so PAUSE_GAME can refuse to open while this window is on screen.
		/// </summary>
		private CraftCompleteWindow myCraftCompleteWindow;

		/// <summary>
		/// Left border animator; the right border is a second instance of the same resource,
		/// mirrored.
		/// </summary>
		private MeshAnimator myScreenBorderObjectLeft;

		private MeshAnimator myScreenBorderObjectRight;

		/// <summary>
		/// Width of the left border at scale 1, measured once in createOuterBorders;
		/// updateOuterBordersSizeAndPosition computes both border scales as a ratio against it.
		/// </summary>
		private float myScreenBorderObjectOriginalWidth;

		/// <summary>
		/// Fireworks prefab and its particle system. Both are static and built once behind a null
		/// check in initGameLogic. startFireworks and stopAndHideFireworks need them to exist
		/// already.
		/// </summary>
		private static PrefabObject myRocket;

		private static ParticleSystem myRocketParticleSystem;

		/// <summary>
		/// Loading caption built on the first showPreloader call and reused by every later scene
		/// load.
		/// </summary>
		private static TextObjectTMP myLoadingText;

		protected override void onProcessDataModel(DataModel model)
		{
		}


		/// <summary>
		/// Game-specific data model instance handed to the base class.
		/// </summary>
		protected override DataModel createDataModel()
		{
			return new RescueTeamGameDataModel();
		}
	
		public override void toggleShowUI()
		{
			if(myLevelMainUIWindow!=null)
				myLevelMainUIWindow.toggleShowUI();
		}

		public override void toggleShowLevelBorder()
		{
			if(myLevelMainUIWindow!=null)
				myLevelMainUIWindow.toggleShowBorder();
		}
		
		/// <summary>
		/// A replay session always hides the HUD; otherwise isShow decides. For example,
		/// showUI(true) during a replay still passes false.
		/// </summary>
		public override void showUI(bool isShow)
		{
			myLevelMainUIWindow.showUI(!GameContext.isReplaySession()&&isShow);
		}


		/// <summary>
		/// Hides the loading text before the base start-up finishes; onStartEndProcess queues this
		/// call last, as its own "started" job.
		/// </summary>
		protected override void started()
		{
			hidePreloader();
			base.started();
		}
		
		
		
		/// <summary>
		/// First start-up phase: registers feature and action factories, installs the feature click
		/// hook, sets frame pacing and initializes the AI before any level exists.
		/// </summary>
		protected override void onStartBeginProcess()
		{
			FeatureFabric.registerFeatureFabric(SystemStrings.str_workCompleted, (() => new WorkCompletedFeature()));
			// Called with the entity clicked, its feature and the result of the feature's own
			// condition checks. The return value decides whether the click proceeds. The
			// upgrade-production booster skips all extra handling and returns the checks
			// unchanged.
			FeatureBase.myClickConditionHook=delegate(Entity entity, FeatureBase feature, bool allConditionsCheckState)
			{
				if(feature.getName()!=RescueTeamStrings.str_boosterUpgradeProduction)
				{
					// When the conditions fail and at least one rescue base exists, a worker path
					// to the entity is searched and its impassable part shown. CantDoActionsEvent
					// then tells listeners the click did nothing.
					if(!allConditionsCheckState)
					{
						List<GameEntity> list=GameContext.entityManager.getEntitiesWithRole(RescueTeamStrings.str_rescuebase);
						if(list!=null&&list.Count>0)
						{
							WorkerBaseFeature workerBaseFeature;
							WorkerBaseFeature.showImpassablePath(WorkerBaseFeature.findPathTo(entity, out workerBaseFeature, SystemStrings.str_worker, true), workerBaseFeature);
							GameContext.EventRunner.fireEvent(new CantDoActionsEvent(null));
						}
					}
					// An entity with click actions disabled always refuses the click, even when
					// every condition passed.
					if(EntityUtils.isClickActionsDisabled(entity))
					{
						return false;
					}
				}
				return allConditionsCheckState;
			};
			// Each name maps to one handler instance under which the action is later looked up;
			// names must match exactly, since they are plain string keys.
			ActionFabric.registerAction(Str.create("setSelectorByName"), new SetSelectorByObjName());
			ActionFabric.registerAction(Str.create("fireResourceAddedEvent"), new FireResourceAddedEvent());
			ActionFabric.registerAction(Str.create("createBaseOfWorker"), new CreateBaseOfWorker());
			ActionFabric.registerAction(Str.create("insertBrain"), new InsertBrain());
			ActionFabric.registerAction(Str.create("runAround"), new RunAroundAction());
			ActionFabric.registerAction(Str.create("delayProgressbar"), new DelayProgressbarAction(0));
			ActionFabric.registerAction(Str.create("harvestEffect"), new HarvestEffectAction());
			ActionFabric.registerAction(Str.create("createIconsCarousel"), new CreateIconsCarouselAction());
			ActionFabric.registerAction(Str.create("createMovingCloud"), new CreateMovingCloudAction());
			ActionFabric.registerAction(Str.create("repeater"), new RepeaterAction());
			ActionFabric.registerAction(Str.create("checkCraft"), new CheckCraftAction());
			ActionFabric.registerAction(Str.create("addActorToBase"), new AddActorToBase());
			ActionFabric.registerAction(Str.create("processActionsForObject"), new ProcessActionsForObjectAction());
			ActionFabric.registerAction(Str.create("addPart"), new AddPartAction());
			ActionFabric.registerAction(Str.create("saveDotPositions"), new SaveDotPositionsToBlackBoardAction());
            ActionFabric.registerAction(Str.create("changePart"), new ChangePartAction());
			ActionFabric.registerAction(Str.create("addThermometer"), new AddThermometerAction());
			ActionFabric.registerAction(Str.create("circlesEffect"), new CirclesEffectAction());
			ActionFabric.registerAction(Str.create("openFailedMenu"), new OpenFailedMenuAction());
			ActionFabric.registerAction(Str.create("sendWorker"), new SendWorkerAction());
			ActionFabric.registerAction(Str.create("throwObject"), new ThrowObject());
			// In Unity a vSync count of 0 turns vsync off, so the frame rate is capped explicitly
			// from the feature flags. Any other count lets vsync pace frames, and -1 restores the
			// platform default target.
			QualitySettings.vSyncCount = FeatureFlags.getVSyncCount();
			if (FeatureFlags.getVSyncCount() == 0)
			{
				Application.targetFrameRate = FeatureFlags.getTargetFrameRate();
			}
			else
			{
				Application.targetFrameRate = -1;
			}
			RescueTeamAI.initAI();
		}
		
		/// <summary>
		/// Level object type the base class instantiates for each loaded level.
		/// </summary>
		protected override Type getLevelType()
		{
			return typeof(RescueTeamLevel);
		}
		
		
		
		/// <summary>
		/// Second start-up phase. Zero-delay jobs are scheduled in this order: cursor textures,
		/// player slots, game logic and GUI under the "loading" tag, then started under "started".
		/// Listeners for window loads, screen size and scene loads are registered in the same call.
		/// </summary>
		protected override void onStartEndProcess()
		{	 
			GameContext.JobRunner.schedule(0, new JobCallback(delegate
			{
				GameContext.cursorManager.readCursorTextures(CursorAnimation.GetFrames());
			}), "loading", false, 0);
			GameContext.JobRunner.schedule(0, new JobCallback(delegate
			{
				// Three fixed player slots, indices 0 to 2; only the third passes false as its
				// first flag.
				GameContext.setupPlayerSlot(0, RescueTeamStrings.str_newbie, true, true);
				GameContext.setupPlayerSlot(1, RescueTeamStrings.str_expert, true, true);
				GameContext.setupPlayerSlot(2, RescueTeamStrings.str_relax, false, true);
			}), "loading", false, 0);
			GameContext.JobRunner.schedule(0, new JobCallback(delegate
			{
				initGameLogic();
			}), "loading", false, 0);
			GameContext.JobRunner.schedule(0, new JobCallback(delegate
			{
				initGUI();
			}), "loading", false, 0);
			GameContext.JobRunner.schedule(0, new JobCallback(delegate
			{
				started();
			}), "started", false, 0);
			// Every window load starts a half-second unshading tween. Only the two main-menu
			// layouts also set up the current player and fade in. In debug mode, a start level of
			// 0 or more fires PLAY_LEVEL_n right away. For example, start level 3 fires
			// PLAY_LEVEL_3, which onActionEvent hands to playLevel as "3".
			GameContext.EventRunner.registerListener<UIWindowLoadedEvent>(
			delegate(UIWindowLoadedEvent evt)
			{
				GameContext.LevelLoader.createUnshadingTween(0.5f);
				if (evt.windowPath == str_DataWindows_mainMenuStandard || evt.windowPath == str_DataWindows_mainMenuCollector)
				{
					onMainMenuLoaded(evt.windowObject);
					GameContext.LevelLoader.fadingOn();
					if (FeatureFlags.isDebugMode() && FeatureFlags.getStartLevel() >= 0)
					{
						GameContext.EventRunner.fireEvent(new ActionEvent("PLAY_LEVEL_" + FeatureFlags.getStartLevel(), null));
					}
				}
			});
			// Refits the side borders to the new camera width.
			GameContext.EventRunner.registerListener<ScreenSizeChangedEvent>((ScreenSizeChangedEvent evt) => onChangeScreenSize());
			EditorSession.init();
			GameContext.LevelLoader.setLevelObjectType(typeof(RescueTeamLevel));
			// Shows the loading text when a scene load starts and hides it when the load ends; the
			// early return keeps a start event from also hiding it.
			GameContext.EventRunner.registerListener<LoadSceneEvent>(
			delegate(LoadSceneEvent evt)
			{
				if (evt.isStarted)
				{
					showPreloader();
					return;
				}
				hidePreloader();
			});
		}
		
		
		/// <summary>
		/// Builds the caption once, attached to the camera below the centre, and keeps it. Each
		/// call only sets showText and schedules activation 300 ms later. If hidePreloader clears
		/// showText before then, the job skips activation, so loads shorter than 300 ms never flash
		/// the text.
		/// </summary>
		protected override void showPreloader()
		{
			showText = true;
			if(myLoadingText==null)
			{
				myLoadingText=BaseObject.createObject<TextObjectTMP>(null, true);
				myLoadingText.name="LoadingText";
				TransformUtils.attachToCamera(myLoadingText.getRectTransform(), 1f);
				myLoadingText.setAlignment("Center");
				myLoadingText.setFontStyle(Str.create("ArialBoldYellow44_OutlineDarkRed"));
				myLoadingText.setText("%loading%", "");
				myLoadingText.setActive(false);
				GameContext.addObjectAfterPause(myLoadingText);
				myLoadingText.transform.localPosition=new Vector3(0, -2.6f, 0);
			}

			GameContext.JobRunner.schedule(300, new JobCallback(delegate
			{
				if(myLoadingText!=null && showText)
				{
					myLoadingText.setActive(true);
				}
			}), "showPreloader", false, 0);
		}
		
		
		/// <summary>
		/// Clears showText only when the caption exists. Before the first showPreloader, calling
		/// this changes nothing.
		/// </summary>
		private void hidePreloader()
		{
			if(myLoadingText!=null)
			{
				myLoadingText.setActive(false);
				showText=false;
			}
		}
		
		/// <summary>
		/// Runs at the start of every Update. It only acts inside a level whose window accepts
		/// events. A click on a collider that belongs to a UI window is ignored. Any other click,
		/// while the first click after the foreword is awaited, unpauses the game 100 ms later.
		/// </summary>
		private void processShortcuts()
		{
			if(!LevelManager.InLevel)
			{
				return;
			}
			LevelObject levelObject=LevelObject.getLevelObject();
			if(levelObject==null)
			{
				return;
			}
			if(!GameContext.WindowManager.isWindowAccessibleForEvents(levelObject))
			{
				return;
			}
			if(GameContext.WindowManager.isAnyClicked())
			{
				Collider collider=GameContext.WindowManager.getTopCollision().collider;
				if(collider!=null)
				{
					BaseObject registeredCollider=GameContext.WindowManager.getRegisteredCollider(collider);
					if(registeredCollider!=null)
					{
						UIWindowBaseObject uIWindowBaseObject=registeredCollider.getParentWindow();
						UIWindowBaseObject topWindow=null;

						// Climbs from the collider's window to its outermost parent window.
						// Finding any window at all means the click hit UI rather than the level,
						// so it must not unpause.
						for (; uIWindowBaseObject != null; uIWindowBaseObject = uIWindowBaseObject.getParentWindow())
						{
							topWindow = uIWindowBaseObject;
						}
						if (topWindow != null)
						{
							return;
						}
					}
				}
				// The flag is set by the gameplay-started job in onLevelLoadedHandler. It is
				// cleared here, so the unpause is scheduled once per level start even when clicks
				// continue.
				if(myWaitForFirstClick && RescueTeamLevel.isGameplayPauseEventListenerInitialized())
				{
					myWaitForFirstClick=false;

					GameContext.JobRunner.schedule(100, new JobCallback(delegate
					{
						AppBootstrap.setGamePaused(false);
					}), "unpause", false, 0);
				}
			}
		}

		/// <summary>
		/// Resets Unity to quality level 0, with expensive changes applied immediately, before
		/// creating the hidden hover popups.
		/// </summary>
		public void initGUI()
		{
			QualitySettings.SetQualityLevel(0, true);
			// The level info popup is made once, before any level loads (a loaded level turns it
			// on), and kept hidden over every screen until hovering shows it.
			ui.RescueTeamLevelInfoPopup levelInfoPopup = BaseObject.createObject<ui.RescueTeamLevelInfoPopup>();
			levelInfoPopup.hideNow();
			GameContext.addObjectAfterPause(levelInfoPopup);
			// So is the features menu, which FeaturesMenuEvent shows beside its object.
			ui.FeaturesMenuWindow featuresMenu = BaseObject.createObject<ui.FeaturesMenuWindow>();
			featuresMenu.hideNow();
			GameContext.addObjectAfterPause(featuresMenu);
		}
		
		
		/// <summary>
		/// Installed as the descriptor bind hook in initGameLogic; on bind it only positions the
		/// entity's indicator part, if any.
		/// </summary>
		public static void bindHandler(GameEntity entity)
		{
			arrangeIndicators(entity);
		}
		
		
		
		/// <summary>
		/// Installed as the unbind hook; undoes binding by removing the selector set by name, the
		/// left-click listener, any description text in WorkState, and the indicator part.
		/// </summary>
		public static void unbindHandler(GameEntity entity)
		{
			ObjectSelector.removeObjectSelector(SetSelectorByObjName.str_SetSelectorByObjName, entity);
			entity.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId).getBaseObject().setLBClickListener(null);
			WorkState workState=entity.getComponent<WorkState>(WorkState.TypeId);
			if(workState!=null)
			{
				workState.values.remove(SystemStrings.str_descriptionText);
			}
			removeIndicators(entity);
		}
		
		
		/// <summary>
		/// The indicator is detached and destroyed only when present and still alive, so a second
		/// unbind of the same entity finds nothing and does nothing.
		/// </summary>
		private static void removeIndicators(GameEntity entity)
		{
			BaseObject bO=entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.TypeId).getMeshAnimator();
			BaseObject part=bO.getPart(SystemStrings.str_indicator);
			if(part!=null && part.isAlive())
			{
				bO.removePart(part);
				part.destroy();
			}
		}
		
		
		
		/// <summary>
		/// Places the indicator at the entity's world position plus offsets rounded to two
		/// decimals. Its z is 100 below the grid layer's z. The y offset subtracts yCorrector. For
		/// example, indicatorsPosition (0.5, 1.2) with xCorrector 0 and yCorrector -0.3 gives
		/// offsets (0.5, 1.5).
		/// </summary>
		private static void arrangeIndicator(GameEntity entity, BaseObject indicator, Vector3 indicatorsPosition, float xCorrector, float yCorrector, bool isMoving)
		{
			TransformDataComponent2 transformData=entity.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId);
			LevelObject levelObject=LevelObject.getLevelObject();
			float offsetX=NIMathUtils.roundXdigits(indicatorsPosition.x+xCorrector, 2);
			float offsetY=NIMathUtils.roundXdigits(indicatorsPosition.y-yCorrector, 2);
			indicator.transform.position=new Vector3(transformData.getBaseObject().transform.position.x+offsetX, transformData.getBaseObject().transform.position.y+offsetY, levelObject.getGridLayer().transform.position.z-100);
			if(isMoving)
			{
				Vector2 from=new Vector2(offsetX, offsetY);
				Vector2 to=new Vector2(offsetX, offsetY+0.16f);
				// Base duration of 1.05 s, scaled by 1 plus a tenth of a random value from
				// NIMathUtils, so neighbouring indicators do not bob in step.
				float duration=1.05f*(1+NIMathUtils.randomBinomial()*0.1f);
				// Up 0.16 units, then back down, relative to the entity's transform; the two move
				// tweens are combined into one group.
				Tween tweenUp=TweenFactory.createMoveTween(indicator.transform, transformData.getBaseObject().transform, from, to, true, duration, new TweenEasing(EaseKind.Linear));
				Tween tweenDown=TweenFactory.createMoveTween(indicator.transform, transformData.getBaseObject().transform, to, from, true, duration, new TweenEasing(EaseKind.Linear));
				TweenGroup tweenGroup=new TweenGroup(new Tween[]
				{
					tweenUp, 
					tweenDown
				}, true);
				tweenGroup.onCompleted(true);
				// Outside debug mode the group is always started. In debug mode it starts only
				// while the EnableMovingIndicators setting (default true) is on. The group is
				// still built and stored in either case.
				if (!FeatureFlags.isDebugMode() || (FeatureFlags.isDebugMode() && DebugConfig.getBool("EnableMovingIndicators", true)))
				{
					TweenManager.add(tweenGroup);
				}
				// When the indicator is destroyed, its tween is dropped from the entity's
				// TweenComponent, where it has one, so it does not keep moving a dead transform.
				indicator.addDestroyHandler(new HookHandler(delegate
				{
					if(entity.getComponent<TweenComponent>(TweenComponent.TypeId) != null)
						entity.getComponent<TweenComponent>(TweenComponent.TypeId).destroyTween(SystemStrings.str_indicator);
				}), null);
				// Stored under the indicator name, the same key the destroy handler above uses to
				// drop it.
				if(entity.getComponent<TweenComponent>(TweenComponent.TypeId) != null)
					entity.getComponent<TweenComponent>(TweenComponent.TypeId).addTween(SystemStrings.str_indicator, tweenGroup);
			}
		}
		
		
		
		/// <summary>
		/// Computes where the indicator sits from the entity frame's bounds scaled by X. With a
		/// negative X scale the ends swap, so minX stays the smaller value. Example: bounds x from
		/// -1 to 3 with scaleX -2 give minX = 3 × -2 = -6 and maxX = -1 × -2 = 2.
		/// </summary>
		private static void arrangeIndicators(GameEntity entity)
		{
			TransformDataComponent2 transformData=entity.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId);
			BaseObject baseObject=transformData.getBaseObject();
			Bounds bounds=baseObject.calculateFrameAABB();
			float minX;
			float maxX;
			if(transformData.getScaleX()>0)
			{
				minX=bounds.min.x*transformData.getScaleX();
				maxX=bounds.max.x*transformData.getScaleX();
			}
			else
			{
				minX=bounds.max.x*transformData.getScaleX();
				maxX=bounds.min.x*transformData.getScaleX();
			}
			// Entities whose frame has no indicator part are left untouched.
			BaseObject indicator=baseObject.getPart(SystemStrings.str_indicator);
			if (indicator == null)
			{
				return;
			}
			Vector3 position;
			// A scene dot named like the indicator overrides the computed spot. Otherwise the
			// indicator is centred horizontally at the top of the scaled bounds. Continuing the
			// example: x = 2 - 8/2 = -2, and bounds max y 1.5 with scaleY -2 gives y = |-3| = 3.
			Dot sceneDot= BlockerComponent.getSceneDot(entity, SystemStrings.str_indicator);
			if (sceneDot != null)
			{
				position = new Vector3(sceneDot.myPosition.x, sceneDot.myPosition.y, -90);
			}
			else
			{
				position=new Vector3(maxX-(maxX-minX)/2, Mathf.Abs(bounds.max.y*transformData.getScaleY())+0, -90);
			}
			bool positiveScaleX=transformData.getScaleX()>0;
			bool positiveScaleY=transformData.getScaleY()>0;
			// The inverse local scale cancels the entity's scale so the indicator keeps its own
			// size; scale (2, 0.5) gives local scale (0.5, 2). The rotation is negated when both
			// scale signs match and kept when exactly one is negative, because a single mirror
			// reverses the sense of rotation.
			if(positiveScaleX && positiveScaleY)
			{
				indicator.transform.localScale = new Vector3(1/transformData.getScaleX(), 1/transformData.getScaleY(), 1f);
				indicator.transform.localEulerAngles=Quaternion.Euler(new Vector3(0, 0, - transformData.getRotation())).eulerAngles;
			}
			else
			{
				if(!positiveScaleX && positiveScaleY)
				{
					indicator.transform.localScale = new Vector3(1/transformData.getScaleX(), 1/transformData.getScaleY(), 1f);
					indicator.transform.localEulerAngles=Quaternion.Euler(new Vector3(0, 0, + transformData.getRotation())).eulerAngles;
				}
				else
				{
					if(positiveScaleX && !positiveScaleY)
					{
						indicator.transform.localScale = new Vector3(1/transformData.getScaleX(), 1/transformData.getScaleY(), 1f);
						indicator.transform.localEulerAngles=Quaternion.Euler(new Vector3(0, 0, + transformData.getRotation())).eulerAngles;
					}
					else
					{
						indicator.transform.localScale = new Vector3(1/transformData.getScaleX(), 1/transformData.getScaleY(), 1f);
						indicator.transform.localEulerAngles=Quaternion.Euler(new Vector3(0, 0, - transformData.getRotation())).eulerAngles;
					}
				}
			}
			// Measured after rescaling. Its min y is passed as yCorrector, which lifts the
			// indicator so its bottom edge rests on the anchor point instead of its centre.
			Bounds indicatorBounds=indicator.calculateFrameAABB();
			RescueTeamBootManager.arrangeIndicator(entity, indicator, position, 0, indicatorBounds.min.y, true);
		}
		
		
		
		/// <summary>
		/// Runs as a queued start-up job. It installs bind hooks, window and manuscript factories
		/// and listeners, creates the persistent windows, rocket and borders, and registers
		/// per-role speed handlers.
		/// </summary>
		public void initGameLogic()
		{
			// The hooks are static methods, so they need no instance of this manager.
			GameObjectDescriptorManager.bindHook = new GameObjectDescriptorManager.DelegateBindingHook(RescueTeamBootManager.bindHandler);
			GameObjectDescriptorManager.unbindHook = new GameObjectDescriptorManager.DelegateBindingHook(RescueTeamBootManager.unbindHandler);
			registerWindowFabrics();
			registerManuscriptFabrics();

			GameContext.EventRunner.registerListener<ActionEvent>(onActionEvent);

			// Parented to this manager so it persists across levels; it stays inactive until
			// onLevelLoadedHandler initializes it.
			myLevelMainUIWindow=BaseObject.createObject<LevelMainUIWindow>(null, true);
			myLevelMainUIWindow.setActive(false);
			myLevelMainUIWindow.transform.parent=base.transform;
			// Created only once even if initGameLogic runs again, since the field is static. It
			// sits at z 510, inactive, with particles stopped until startFireworks.
			if(myRocket==null)
			{
				myRocket=BaseObject.createObject<PrefabObject>(null, true);
				myRocket.setFromResource(Str.create("Prefabs/Rocket"));
				GameContext.addObjectAfterPause(myRocket);
				myRocket.transform.localPosition=new Vector3(0, -5, 510);
				myRocket.setActive(false);
				myRocketParticleSystem=myRocket.getPrefabInstance().GetComponent<ParticleSystem>();
				myRocketParticleSystem.Stop();
			}
			// Opened immediately, then hidden; its Y offset comes from config.
			myAchieveFoundTooltip=GameContext.WindowManager.openWindow<AchieveFoundWindow>(str_DataWindows_AchieveFound, WindowType.SystemTopNoModal, null, false);
			myAchieveFoundTooltip.myPositionOffset=new Vector3(0.29f, GameConfig.AchieveTooltipOffsetY(), -1);
			myAchieveFoundTooltip.hideNow();
			GameContext.addObjectAfterPause(myAchieveFoundTooltip);
			myCraftCompleteWindow=GameContext.WindowManager.openWindow<CraftCompleteWindow>(str_DataWindows_CraftCompleteWindow, WindowType.SystemTop, null, false);
			myCraftCompleteWindow.hideNow();
			GameContext.addObjectAfterPause(myCraftCompleteWindow);
			// Borders must exist before this listener can toggle them. The listener ignores the
			// event's content and shows the borders unless in a replay session.
			createOuterBorders();
			GameContext.EventRunner.registerListener<OuterBordersEvent>((OuterBordersEvent evt) => setOuterBordersVisible(!GameContext.isReplaySession()));
			myLevelWinPopup=GameContext.WindowManager.openWindow<LevelWinPopup>(str_DataWindows_LevelWinPopup, WindowType.System, null, false);
			myLevelWinPopup.hideNow();
			GameContext.addObjectAfterPause(myLevelWinPopup);
			// The collector layout of the pause window is used only when collector mode and level
			// guides are both on.
			if(FeatureFlags.isLevelsCollectorMode() && GameConfig.ShowLevelGuides())
			{
				myPauseWindow=GameContext.WindowManager.openWindow<rescueteam.ui.UIWindowPauseObject>(str_DataWindows_PauseGameBoxCollector, WindowType.System, null, false);
			}
			else
			{
				myPauseWindow=GameContext.WindowManager.openWindow<rescueteam.ui.UIWindowPauseObject>(str_DataWindows_PauseGameBoxStandard, WindowType.System, null, false);
			}
			myPauseWindow.hideNow();
			GameContext.addObjectAfterPause(myPauseWindow);
			// Handles three trigger actions. craft.open marks the recipe named by the string
			// parameter as opened by the user and announces it. achieveCompleted marks the named
			// achievement. levelCompleted runs completeLevel after 500 ms. Any other trigger is
			// ignored.
			GameContext.EventRunner.registerListener<TriggerCompletedEvent>(delegate(TriggerCompletedEvent action)
			{
				string trigger_ACTION = action.TRIGGER_ACTION;
				if (!(trigger_ACTION == "craft.open"))
				{
					if (!(trigger_ACTION == "achieveCompleted"))
					{
						if (trigger_ACTION == "levelCompleted")
						{
							GameContext.jobScheduler.schedule(500, new JobCallback(delegate
							{
								this.completeLevel();
							}), "completeLevel", false, 0);
						}
					}
					else
					{
						AchieveManager.setAchieveCompleted(action.myParameter.ToString(), true);
					}
				}
				else
				{
					GameContext.entityManager.getCraftRecipeByName(Str.create((string)action.myParameter)).setIsOpenByUser(true);
					GameContext.EventRunner.fireEvent(new CraftRecipeOpenEvent((string)action.myParameter));
				}
			});
			// Mirrors a resource value into the global variable of the same name; names with no
			// such variable are ignored.
			GameContext.EventRunner.registerListener<ResourceSetEvent>(delegate(ResourceSetEvent evt)
			{
				CalcVarBase calcVarBase=GameContext.GlobalVariables.tryGetVariable(evt.RESOURCE_NAME);
				if (calcVarBase != null)
				{
					calcVarBase.setValue(evt.VALUE);
				}
			});
			// Runs for each entity registered with the character role. Speed components are reused
			// when present, otherwise created and attached. Speeds are delegates, so coefficients
			// are read whenever speed is requested and later changes to level or shop values take
			// effect without re-registering.
			GameContext.entityManager.registerRoleTypeHandler(SystemStrings.str_character, delegate(GameEntity character, Str role)
			{
				SpeedComponent speed = character.getComponent<SpeedComponent>(SpeedComponent.TypeId);
				if (speed == null)
				{
					speed = character.getPart<SpeedComponent>(GameContext.engine.createComponent<SpeedComponent>());
				}
				MoveSpeedComponent moveSpeed = character.getComponent<MoveSpeedComponent>(MoveSpeedComponent.TypeId);
				if (moveSpeed == null)
				{
					moveSpeed = character.getPart<MoveSpeedComponent>(GameContext.engine.createComponent<MoveSpeedComponent>());
				}
				// Animal type is chosen from the mesh animator name before the role is checked, so
				// any entity whose animator is named "dog" gets dog speed, whatever its role.
				switch (EntityUtils.getMeshAnimatorName(character).String)
				{
					case "dog":
					{
						moveSpeed.runSpeed = delegate()
						{
							return GameConfig.DogSpeed()*EELevelObject.myCharacterRunSpeedCoeff;
						};
						speed.jobSpeed = delegate()
						{
							return EELevelObject.myCharacterJobSpeedCoeff;
						};
						break;
					}
					case "cat":
					{
						moveSpeed.runSpeed = delegate()
						{
							return GameConfig.CatSpeed()*EELevelObject.myCharacterRunSpeedCoeff;
						};
						speed.jobSpeed = delegate()
						{
							return EELevelObject.myCharacterJobSpeedCoeff;
						};
						break;
					}
					case "kangaroo":
					{
						moveSpeed.runSpeed = delegate()
						{
							return GameConfig.KangarooSpeed()*EELevelObject.myCharacterRunSpeedCoeff;
						};
						speed.jobSpeed = delegate()
						{
							return EELevelObject.myCharacterJobSpeedCoeff;
						};
						break;
					}
					case "panda":
					{
						moveSpeed.runSpeed = delegate()
						{
							return GameConfig.PandaSpeed()*EELevelObject.myCharacterRunSpeedCoeff;
						};
						speed.jobSpeed = delegate()
						{
							return EELevelObject.myCharacterJobSpeedCoeff;
						};
						break;
					}
					case "bear":
					{
						moveSpeed.runSpeed = delegate()
						{
							return GameConfig.BearSpeed()*EELevelObject.myCharacterRunSpeedCoeff;
						};
						speed.jobSpeed = delegate()
						{
							return EELevelObject.myCharacterJobSpeedCoeff;
						};
						break;
					}
					default:
					{
						// Worker run speed multiplies four factors. Example: base 2.0, character
						// coefficient 1, worker coefficient 1.5 and shop item 0 bought with
						// coefficient 1.2 give 2.0 × 1 × 1.5 × 1.2 = 3.6. Without the purchase,
						// the last factor is 1.
						if (role == SystemStrings.str_worker)
						{
							moveSpeed.runSpeed = delegate()
							{
								return GameConfig.WorkerSpeed() * EELevelObject.myCharacterRunSpeedCoeff * EELevelObject.myWorkerRunSpeedCoeff*(rescueteam.logic.RescueTeamLogicHelper.isShopItemPurchased(0) ? GameConfig.ShopItem0Coeff(): 1);
							};
							speed.jobSpeed = delegate()
							{
								return EELevelObject.myCharacterJobSpeedCoeff * EELevelObject.myWorkerJobSpeedCoeff;
							};
						}
						else
						{
							// Each vehicle role (boat, helicopter, bulldozer, crane, lift cabin,
							// plane, train) takes its base speed from getRunSpeedByRole and
							// applies its own level run and job coefficients. All of them share
							// shop item 6 as the run-speed boost.
							if (role == RescueTeamStrings.str_boat)
							{
								moveSpeed.runSpeed = delegate()
								{
									return this.getRunSpeedByRole(role) * EELevelObject.myCharacterRunSpeedCoeff * RescueTeamLevel.myBoatRunSpeedCoeff*(rescueteam.logic.RescueTeamLogicHelper.isShopItemPurchased(6) ? GameConfig.ShopItem6Coeff(): 1);
								};
								speed.jobSpeed = delegate()
								{
									return EELevelObject.myCharacterJobSpeedCoeff * RescueTeamLevel.myBoatJobSpeedCoeff;
								};
							}
							else
							{
								if (role == RescueTeamStrings.str_helicopter)
								{
									moveSpeed.runSpeed = delegate()
									{
										return this.getRunSpeedByRole(role) * EELevelObject.myCharacterRunSpeedCoeff * RescueTeamLevel.myHelicopterRunSpeedCoeff*(rescueteam.logic.RescueTeamLogicHelper.isShopItemPurchased(6) ? GameConfig.ShopItem6Coeff(): 1);
									};
									speed.jobSpeed = delegate()
									{
										return EELevelObject.myCharacterJobSpeedCoeff * RescueTeamLevel.myHelicopterJobSpeedCoeff;
									};
								}
								else
								{
									if (role == RescueTeamStrings.str_bulldozer)
									{
										moveSpeed.runSpeed = delegate()
										{
											return this.getRunSpeedByRole(role) * EELevelObject.myCharacterRunSpeedCoeff * RescueTeamLevel.myBulldozerRunSpeedCoeff*(rescueteam.logic.RescueTeamLogicHelper.isShopItemPurchased(6) ? GameConfig.ShopItem6Coeff(): 1);
										};
										speed.jobSpeed = delegate()
										{
											return EELevelObject.myCharacterJobSpeedCoeff * RescueTeamLevel.myBulldozerJobSpeedCoeff;
										};
									}
									else
									{
										if (role == RescueTeamStrings.str_cranemachine)
										{
											moveSpeed.runSpeed = delegate()
											{
												return this.getRunSpeedByRole(role) * EELevelObject.myCharacterRunSpeedCoeff * RescueTeamLevel.myCraneRunSpeedCoeff*(rescueteam.logic.RescueTeamLogicHelper.isShopItemPurchased(6) ? GameConfig.ShopItem6Coeff(): 1);
											};
											speed.jobSpeed = delegate()
											{
												return EELevelObject.myCharacterJobSpeedCoeff * RescueTeamLevel.myCraneJobSpeedCoeff;
											};
										}
										else
										{
											if (role == RescueTeamStrings.str_liftcabine)
											{
												moveSpeed.runSpeed = delegate()
												{
													return this.getRunSpeedByRole(role) * EELevelObject.myCharacterRunSpeedCoeff * RescueTeamLevel.myLiftCabineRunSpeedCoeff*(rescueteam.logic.RescueTeamLogicHelper.isShopItemPurchased(6) ? GameConfig.ShopItem6Coeff(): 1);
												};
												speed.jobSpeed = delegate()
												{
													return EELevelObject.myCharacterJobSpeedCoeff * RescueTeamLevel.myLiftCabineJobSpeedCoeff;
												};
											}
											else
											{
												if (role == RescueTeamStrings.str_plane)
												{
													moveSpeed.runSpeed = delegate()
													{
														return this.getRunSpeedByRole(role) * EELevelObject.myCharacterRunSpeedCoeff * RescueTeamLevel.myPlaneRunSpeedCoeff*(rescueteam.logic.RescueTeamLogicHelper.isShopItemPurchased(6) ? GameConfig.ShopItem6Coeff(): 1);
													};
													speed.jobSpeed = delegate()
													{
														return EELevelObject.myCharacterJobSpeedCoeff * RescueTeamLevel.myPlaneJobSpeedCoeff;
													};
												}
												else
												{
													if (role == RescueTeamStrings.str_train)
													{
														moveSpeed.runSpeed = delegate()
														{
															return this.getRunSpeedByRole(role) * EELevelObject.myCharacterRunSpeedCoeff * RescueTeamLevel.myTrainRunSpeedCoeff*(rescueteam.logic.RescueTeamLogicHelper.isShopItemPurchased(6) ? GameConfig.ShopItem6Coeff(): 1);
														};
														speed.jobSpeed = delegate()
														{
															return EELevelObject.myCharacterJobSpeedCoeff * RescueTeamLevel.myTrainJobSpeedCoeff;
														};
													}
													else
													{
														// The fireman, policeman and medic roles have no
														// level run coefficient of their own here; their
														// shop item 7 boost is already inside
														// getRunSpeedByRole, and only their job speed gets a
														// role coefficient.
														if (role == RescueTeamStrings.str_fireman)
														{
															moveSpeed.runSpeed = delegate()
															{
																return this.getRunSpeedByRole(role) * EELevelObject.myCharacterRunSpeedCoeff;
															};
															speed.jobSpeed = delegate()
															{
																return EELevelObject.myCharacterJobSpeedCoeff * RescueTeamLevel.myFiremanJobSpeedCoeff;
															};
														}
														else
														{
															if (role == RescueTeamStrings.str_policeman)
															{
																moveSpeed.runSpeed = delegate()
																{
																	return this.getRunSpeedByRole(role) * EELevelObject.myCharacterRunSpeedCoeff;
																};
																speed.jobSpeed = delegate()
																{
																	return EELevelObject.myCharacterJobSpeedCoeff * RescueTeamLevel.myPolicemanJobSpeedCoeff;
																};
															}
															else
															{
																if (role == RescueTeamStrings.str_medic)
																{
																	moveSpeed.runSpeed = delegate()
																	{
																		return this.getRunSpeedByRole(role) * EELevelObject.myCharacterRunSpeedCoeff;
																	};
																	speed.jobSpeed = delegate()
																	{
																		return EELevelObject.myCharacterJobSpeedCoeff * RescueTeamLevel.myMedicJobSpeedCoeff;
																	};
																}
																else
																{
																	// Any other role falls back to the base speed for
																	// its name times the character and worker run
																	// coefficients, with the plain character job
																	// coefficient.
																	moveSpeed.runSpeed = delegate()
																	{
																		return this.getRunSpeedByRole(role) * EELevelObject.myCharacterRunSpeedCoeff * EELevelObject.myWorkerRunSpeedCoeff;
																	};
																	speed.jobSpeed = delegate()
																	{
																		return EELevelObject.myCharacterJobSpeedCoeff;
																	};
																}
															}
														}
													}
												}
											}
										}
									}
								}
							}
						}
						break;
					}
				}
			});
			// Every entity with the people role uses the generic character speed and job
			// coefficient, whatever its animator.
			GameContext.entityManager.registerRoleTypeHandler(Str.create("people"), delegate(GameEntity character, Str role)
			{
				SpeedComponent speed = character.getComponent<SpeedComponent>(SpeedComponent.TypeId);
				if (speed == null)
				{
					speed = character.getPart<SpeedComponent>(GameContext.engine.createComponent<SpeedComponent>());
				}
				MoveSpeedComponent moveSpeed = character.getComponent<MoveSpeedComponent>(MoveSpeedComponent.TypeId);
				if (moveSpeed == null)
				{
					moveSpeed = character.getPart<MoveSpeedComponent>(GameContext.engine.createComponent<MoveSpeedComponent>());
				}
				moveSpeed.runSpeed = delegate()
				{
					return GameConfig.CharacterSpeed()*EELevelObject.myCharacterRunSpeedCoeff;
				};
				speed.jobSpeed = delegate()
				{
					return EELevelObject.myCharacterJobSpeedCoeff;
				};
			});
		}
		
		/// <summary>
		/// Runs 500 ms after the levelCompleted trigger. Fog covers the screen, the level is marked
		/// completed, and levelCompleted is fired at once. Results are stored in a zero-delay job.
		/// After the configured delay the game pauses, the fog and fireworks go, and the afterword
		/// leads to the win popup. A negative level number skips fireworks, sounds and every stored
		/// result.
		/// </summary>
		private void completeLevel()
		{
			BaseObject fogScreen=GameContext.WindowManager.createFogScreen(WindowType.SystemTop);
			fogScreen.name="fog: levelCompleted";
			LevelObject levelObject=LevelObject.getLevelObject();
			Guard.NullLocalVariable(levelObject, "levelObject");
			levelObject.setCompleted(true);
			// Stays 0 unless the level timer is ready; the job reads the time again once the timer
			// is ready.
			int levelTime=0;
			int levelNum=levelObject.getLevelNum();
			if(levelNum>=0 && GameContext.isLevelTimerReady())
			{
				levelTime=(int)GameContext.getLevelTime();
			}
			GameContext.EventRunner.fireEvent(new ActionEvent("levelCompleted", null));
			GameContext.JobRunner.schedule(0, new JobCallback(delegate()
			{
				if(levelNum>=0)
				{
					startFireworks(true);
					// The sound name ends with the star count, e.g. "level_finish_joy_3". Firework
					// sounds start now and again 3 s later.
					GameContext.SoundManager.playSound("level_finish_joy_"+rescueteam.logic.RescueTeamLogicHelper.getLevelStarsAmount(levelTime, levelObject), false, 8, false);
					this.playFireworksSound(0);
					this.playFireworksSound(3000);
					if(GameContext.isLevelTimerReady())
					{
						levelTime=(int)GameContext.getLevelTime();
					}
					GameContext.GlobalVariables.setVariableValue(SystemStrings.str_lastLevelTime, levelTime);
					int stars=rescueteam.logic.RescueTeamLogicHelper.getLevelStarsAmount(levelTime, levelObject);
					GameContext.GlobalVariables.setVariableValue(SystemStrings.str_lastLevelStars, stars);
					string playerName=GameContext.getCurrentPlayerName().String;
					// Every key is prefixed with the player name, so each profile keeps separate
					// stars, points, times and found items.
					int oldStars=GameContext.Preferences.getInt(playerName+"_STARS_LEVEL_"+levelNum);
					// Only an improvement pays out: shop points grow by the star difference.
					// Example: old 1 star, new 3 gives +2 points and lastShopPoints 2. A repeated
					// 3-star run adds nothing and leaves lastShopPoints as it was.
					if(stars>oldStars)
					{
						GameContext.Preferences.setInt(playerName+"_STARS_LEVEL_"+levelNum, stars);
						int shopPoints=GameContext.Preferences.getInt(playerName+"_SHOP_POINTS");
						shopPoints+=stars-oldStars;
						GameContext.Preferences.setInt(playerName+"_SHOP_POINTS", shopPoints);
						GameContext.GlobalVariables.setVariableValue(RescueTeamStrings.str_lastShopPoints, stars-oldStars);
						GameContext.Preferences.setInt(playerName+"_STARS_LEVEL_"+levelNum, stars);
					}
					// Extra levels and regular levels have separate completion keys for the same
					// level number.
					if(LogicHelper.isExtraMode())
					{
						GameContext.Preferences.setBool(playerName+"_WAS_LAST_PLAYED_EXTRA_LEVEL_COMPLETED", true);
						GameContext.Preferences.setBool(playerName+"_COMPLETED_EXTRA_LEVEL_"+levelNum, true);
					}
					else
					{
						GameContext.Preferences.setBool(playerName+"_WAS_LAST_PLAYED_LEVEL_COMPLETED", true);
						GameContext.Preferences.setBool(playerName+"_COMPLETED_LEVEL_"+levelNum, true);
					}
					int playTimes=GameContext.Preferences.getInt(playerName+"_PLAY_TIMES_LEVEL_"+levelNum);
					GameContext.Preferences.setInt(playerName+"_PLAY_TIMES_LEVEL_"+levelNum, playTimes+1);
					int bestTime=GameContext.Preferences.getInt(playerName+"_BEST_TIME_LEVEL_"+levelNum);
					// Replaced when no best is stored (0 or less) or the new time is positive and
					// lower. Examples: best 0 with time 95 stores 95; best 95 with 80 stores 80;
					// best 80 with 0 keeps 80.
					if((bestTime>0 && levelTime>0 && levelTime<bestTime) || bestTime<=0)
					{
						GameContext.Preferences.setInt(playerName+"_BEST_TIME_LEVEL_"+levelNum, levelTime);
						bestTime=levelTime;
					}
					GameContext.GlobalVariables.setVariableValue(SystemStrings.str_lastLevelBestTime, bestTime);
					// Each evidence item or criminal tag whose level variable is positive is
					// recorded as found. Ones not found this time are not cleared here.
					for(int i=0; i<GameConfig.EvidencesAmount(); i++)
					{
						if(RescueTeamLogicHelper.getEvidenceVariableValue(i)>0)
						{
							GameContext.Preferences.setBool(playerName+"_EVIDENCE_FOUND_"+i, true);
						}
					}
					for(int i=0; i<GameConfig.CriminalTagsAmount(); i++)
					{
						if(RescueTeamLogicHelper.getCriminalTagVariableValue(i)>0)
						{
							GameContext.Preferences.setBool(playerName+"_CRIMINAL_TAG_FOUND_"+i, true);
						}
					}
				}
			}), "levelCompleted", false, 0);
			showUI(true);
			// Wait is the configured delay minus the measured elapsed milliseconds, clamped at
			// zero.
			int delay=GameConfig.LevelCompletedEventDelay();
			float realtimeSinceStartup=Time.realtimeSinceStartup;
			int elapsed=(int)((Time.realtimeSinceStartup-realtimeSinceStartup)*1000);
			int wait=delay-elapsed;
			if(wait<0)
			{
				wait=0;
			}
			// Pauses the game, removes the fog and fireworks, then runs the afterword. Only after
			// it finishes do achievements stop listening, the popup initialize and show, and the
			// win sound replace the streamed audio.
			ScheduledJob jobLevelCompleted=GameContext.jobScheduler.schedule(wait, new JobCallback(delegate()
			{
				AppBootstrap.setGamePaused(true);
				if(fogScreen!=null)
				{
					fogScreen.destroy();
				}
				stopAndHideFireworks();
				processAfterword(levelObject, new JobCallback(delegate()
				{
					AchieveManager.stopListen();
					this.myLevelWinPopup.initialize();
					this.myLevelWinPopup.show();
					GameContext.SoundManager.stopLastSound(false);
					GameContext.SoundManager.releaseStream();
					GameContext.SoundManager.playSound("win_window", false, 8, false);
				}));
			}), "LevelCompletedJob", false, 0);
			// If the level object is destroyed before the wait ends, the pending job is cancelled,
			// so it never runs against a dead level.
			levelObject.addDestroyHandler(new HookHandler(delegate()
			{
				GameContext.jobScheduler.cancel(jobLevelCompleted);
			}), null);
		}
		
		
		
		/// <summary>
		/// Maps a role name to its configured base run speed. Fireman, medic and policeman include
		/// the shop item 7 multiplier. Vehicles return plain speeds because callers add their
		/// boost. All dog and cat variants share the animal speeds, and unknown names use the
		/// generic character speed.
		/// </summary>
		private float getRunSpeedByRole(Str role)
		{
			switch(role.String)
			{
				case "agent":
                {
					return GameConfig.AgentSpeed();
				}
				case "fireman":
                {
					return GameConfig.FiremanSpeed()*(rescueteam.logic.RescueTeamLogicHelper.isShopItemPurchased(7) ? GameConfig.ShopItem7Coeff() : 1);
				}
				case "medic":
                {
					return GameConfig.MedicSpeed()*(rescueteam.logic.RescueTeamLogicHelper.isShopItemPurchased(7) ? GameConfig.ShopItem7Coeff() : 1);
				}
				case "policeman":
                {
					return GameConfig.PolicemanSpeed()*(rescueteam.logic.RescueTeamLogicHelper.isShopItemPurchased(7) ? GameConfig.ShopItem7Coeff(): 1);
				}
				case "gooddog":
                {
					return GameConfig.GoodDogSpeed();
				}
				case "boat":
                {
					return GameConfig.BoatSpeed();
				}
				case "helicopter":
                {
					return GameConfig.HelicopterSpeed();
				}
				case "bulldozer":
                {
					return GameConfig.BulldozerSpeed();
				}
				case "cranemachine":
                {
					return GameConfig.CraneSpeed();
				}
				case "liftcabine":
                {
					return GameConfig.LiftCabineSpeed();
				}
				case "plane":
                {
					return GameConfig.PlaneSpeed();
				}
				case "train":
                {
					return GameConfig.TrainSpeed();
				}
				case "dog":
				case "dogForCure":
				case "dogForCureTea":
				case "dogForCurecold":
				case "dogfirstaidkit":
				case "dogForBoat":
				case "dogForLiftBase":
				case "dogForBulldozer":
				case "dogForHelicopter1":
				case "dogSavedByHelicopter":
				case "dogForGooddog":
				{
					return GameConfig.DogSpeed();
				}
				case "cat":
				case "catForCure":
				case "catForCureTea":
				case "catForCurecold":
				case "catfirstaidkit":
				case "catForBoat":
				case "catForLiftBase":
				case "catForBulldozer":
				case "catForHelicopter1":
				case "catSavedByHelicopter":
				case "catForGooddog":
				{
					return GameConfig.CatSpeed();
				}
				case "kangaroo":
				{
					return GameConfig.KangarooSpeed();
				}
				case "panda":
				{
					return GameConfig.PandaSpeed();
				}
				case "bear":
				{
					return GameConfig.BearSpeed();
				}
				default:
				{
					return GameConfig.CharacterSpeed();
				}
			}
		}
		
		
		/// <summary>
		/// Needs the rocket from initGameLogic. MainModule is a struct, but setting its loop writes
		/// through to the particle system before Play.
		/// </summary>
		public static void startFireworks(bool loop=false)
		{
			ParticleSystem.MainModule main=myRocketParticleSystem.main;
			main.loop=loop;
			myRocketParticleSystem.Play();
			myRocket.setActive(true);
		}
		
		
		public static void stopAndHideFireworks()
		{
			myRocketParticleSystem.Stop();
			myRocket.setActive(false);
		}
		
		
		/// <summary>
		/// Schedules four salute sounds, at delay, +1500, +2250 and +2500 ms. completeLevel calls
		/// it with 0 and 3000, so eight sounds play between 0 and 5.5 s.
		/// </summary>
		public void playFireworksSound(int delay)
		{
			GameContext.JobRunner.schedule(delay, new JobCallback(delegate()
			{
				GameContext.SoundManager.playSound("salute", false, 8, false);
			}), "FireLaunch", false, 0);
			GameContext.JobRunner.schedule(delay+1500, new JobCallback(delegate()
			{
				GameContext.SoundManager.playSound("salute", false, 8, false);
			}), "FireBoom1", false, 0);
			GameContext.JobRunner.schedule(delay+2250, new JobCallback(delegate()
			{
				GameContext.SoundManager.playSound("salute", false, 8, false);
			}), "FireBoom2", false, 0);
			GameContext.JobRunner.schedule(delay+2500, new JobCallback(delegate()
			{
				GameContext.SoundManager.playSound("salute", false, 8, false);
			}), "FireAfter", false, 0);
		}
		
		/// <summary>
		/// Builds two 25.6 × 7.4 planes at ±12.8 on Y, tinted through the HSBA shader, plus left
		/// and right side pieces from one animator resource. All four hang under one holder so they
		/// toggle together.
		/// </summary>
		private void createOuterBorders()
		{
			myScreenBordersHolder=BaseObject.createObject<BaseObject>(null, true);
			myScreenBordersHolder.name="ScreenBordersHolder";
			GameContext.addObjectAfterPause(myScreenBordersHolder);
			BaseObject topBorder=BaseObject.createObject<BaseObject>(null, true);
			topBorder.name="screenBorderObjectTop";
			MeshUtils.createPlaneMesh(topBorder, 25.6f, 7.4f);
			topBorder.initializeRendererHolder();
			myScreenBordersHolder.addChild(topBorder, new Vector3(0, 12.8f, 0), false);
			topBorder.rendererHolder.allocMaterial("top", MaterialUtils.shaderHSBA);
			topBorder.rendererHolder.setHSBA(new Vector4(0, 0, -100, 1));
			topBorder.rendererHolder.updateShader();
			BaseObject bottomBorder=BaseObject.createObject<BaseObject>(null, true);
			bottomBorder.name="screenBorderObjectBottom";
			MeshUtils.createPlaneMesh(bottomBorder, 25.6f, 7.4f);
			myScreenBordersHolder.addChild(bottomBorder, new Vector3(0, -12.8f, 0), false);
			bottomBorder.initializeRendererHolder();
			bottomBorder.rendererHolder.allocMaterial("bottom", MaterialUtils.shaderHSBA);
			bottomBorder.rendererHolder.setHSBA(new Vector4(0, 0, -100, 1));
			bottomBorder.rendererHolder.updateShader();
			myScreenBorderObjectLeft=AnimatorRegistry.createFromResource<MeshAnimator>(Str.create("earleft"), false, false, null);
			myScreenBorderObjectLeft.setSequence(SystemStrings.str_idle0, SequenceSwitchType.Normal);
			myScreenBorderObjectLeft.setFrame(0);
			myScreenBorderObjectLeft.registerForUpdates();
			myScreenBorderObjectLeft.name="screenBorderObjectLeft";
			TransformDataComponent2 component=myScreenBorderObjectLeft.getEntity().getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId);
			// Measured at scale 1, before any fitting, and kept as the reference width.
			myScreenBorderObjectOriginalWidth=myScreenBorderObjectLeft.getBoundsMaxX(component)-myScreenBorderObjectLeft.getBoundsMinX(component);
			// Placed from the left edge of the 16:9 area plus its own left bound.
			myScreenBordersHolder.addChild(myScreenBorderObjectLeft, new Vector3(CameraUtils.getMinX16x9()+myScreenBorderObjectLeft.getBoundsMinX(component), 0, 0), false);
			myScreenBorderObjectRight=AnimatorRegistry.createFromResource<MeshAnimator>(Str.create("earleft"), false, false, null);
			myScreenBorderObjectRight.setSequence(SystemStrings.str_idle0, SequenceSwitchType.Normal);
			myScreenBorderObjectRight.setFrame(0);
			myScreenBorderObjectRight.registerForUpdates();
			myScreenBorderObjectRight.name="screenBorderObjectRight";
			component=myScreenBorderObjectRight.getEntity().getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId);
			// Mirrored by a negative X scale. The AABB is refreshed so the bounds used for
			// placement below already reflect the flip.
			component.setScaleX(-1f);
			component.updateAABB();
			myScreenBordersHolder.addChild(myScreenBorderObjectRight, new Vector3(CameraUtils.getMaxX16x9()+myScreenBorderObjectRight.getBoundsMaxX(component), 0, 0), false);
			// Initial fit to the current screen; later fits run on screen-size events.
			updateOuterBordersSizeAndPosition();
		}
		
		
		/// <summary>
		/// The gap between the camera's right edge and the 16:9 area's right edge sets both border
		/// widths. A gap wider than the art stretches the borders; otherwise they stay at scale 1
		/// (-1 for the mirrored one). Example: gap 3 with original width 2 gives scales 1.5 and
		/// -1.5.
		/// </summary>
		private void updateOuterBordersSizeAndPosition()
		{
			float leftInWorldPoint=CameraUtils.getRightTopPoint().x-CameraUtils.getMaxX16x9();
			if(myScreenBorderObjectLeft!=null)
			{
				TransformDataComponent2 leftTransform=myScreenBorderObjectLeft.getEntity().getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId);
				if(leftInWorldPoint>myScreenBorderObjectOriginalWidth)
				{
					leftTransform.setScaleX(leftInWorldPoint/myScreenBorderObjectOriginalWidth);
				}
				else
				{
					leftTransform.setScaleX(1);
				}
				// Position is recomputed after the scale change because the bounds it uses depend
				// on scale; the AABB is then updated.
				leftTransform.positionX=CameraUtils.getMinX16x9()+myScreenBorderObjectLeft.getBoundsMinX(leftTransform);
				leftTransform.updateAABB();
			}
			if(myScreenBorderObjectRight!=null)
			{
				TransformDataComponent2 rightTransform=myScreenBorderObjectRight.getEntity().getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId);
				if(leftInWorldPoint>myScreenBorderObjectOriginalWidth)
				{
					rightTransform.setScaleX(-leftInWorldPoint/myScreenBorderObjectOriginalWidth);
				}
				else
				{
					rightTransform.setScaleX(-1f);
				}
				rightTransform.positionX=CameraUtils.getMaxX16x9()+myScreenBorderObjectRight.getBoundsMaxX(rightTransform);
				rightTransform.updateAABB();
			}
		}
		
		public void setOuterBordersVisible(bool isVisible)
		{
			if(myScreenBordersHolder!=null)
			{
				myScreenBordersHolder.setActive(isVisible);
			}
		}
		
		public static AuthorsWindow openAuthorsWindow()
		{
			return GameContext.WindowManager.openWindowWithFog<RescueTeamAuthorsWindow>(str_DataWindows_authors, WindowType.System, new WindowManager.TweenFabricDelegate(TweenFactory.createShadeShowingTweenForMainMenu));
		}
		
		public static void openChangePlayerWindow()
		{
			GameContext.WindowManager.openWindowWithFog<RescueTeamChangePlayerWindow>(str_DataWindows_changePlayerWindow, WindowType.System, null);
		}
		
		/// <summary>
		/// Sets, rather than adds, 500 shop points for each slot with a non-empty player name;
		/// reached through the ADD_GLOBAL_RESOURCE action.
		/// </summary>
		public static void addGlobalResource()
		{
			for (int i=0; i < GameContext.getPlayerSlotsCount(); i++)
			{
				Str playerName=GameContext.getPlayerSlotName(i);
				if(!Str.isNullOrEmpty(playerName))
				{
					GameContext.Preferences.setInt(playerName + "_SHOP_POINTS", 500);
				}
			}
		}
		
		
		/// <summary>
		/// Both main-menu layouts share one factory type, and the regular, extra and debug maps
		/// share another.
		/// </summary>
		private void registerWindowFabrics()
		{
			GameContext.WindowManager.registerWindowFabric(str_DataWindows_mainMenuStandard, new MainMenuWindowFabric());
            GameContext.WindowManager.registerWindowFabric(str_DataWindows_mainMenuCollector, new MainMenuWindowFabric());
            GameContext.WindowManager.registerWindowFabric(str_DataWindows_map, new RescueTeamMapWindowFabric());
			GameContext.WindowManager.registerWindowFabric(str_DataWindows_mapExtra, new RescueTeamMapWindowFabric());
			GameContext.WindowManager.registerWindowFabric(str_DataWindows_debugMap, new RescueTeamMapWindowFabric());
			GameContext.WindowManager.registerWindowFabric(str_DataWindows_evidence, new EvidenceWindowFabric());
			GameContext.WindowManager.registerWindowFabric(str_DataWindows_criminalTags, new CriminalTagsWindowFabric());
			GameContext.WindowManager.registerWindowFabric(str_DataWindows_MessageGodBox, new GodBoxWindowFactory());
		}
		
		
		private void registerManuscriptFabrics()
		{
			Manuscript.addFactoryClass(new OpenFaceTutorialBox());
			Manuscript.addFactoryClass(new OpenGodBox());
		}
		

		/// <summary>
		/// Registers the enumerations and skins the game needs, in the order shown.
		/// </summary>
		public override void onSetupEnumerations()
		{
			GameStateEnumerations.Register();
			ResourceEnumerations.Register();
			App.Settings.TextAlignment.Register();
			WindowEnumerations.Register();
			ProgressbarSkin.Initialize();
			HoverableSpriteObjectSkin.Initialize();
		}
		
		/// <summary>
		/// processShortcuts runs before the base update every frame. On tablets outside replay
		/// sessions, the camera is refitted between 21:9 and 4:3 with 5.4 as the argument, and four
		/// layers are excluded, again every frame.
		/// </summary>
		public override void Update()
		{
			processShortcuts();
			base.Update();
			if (FeatureFlags.isTablet() && !GameContext.isReplaySession())
			{
				CameraUtils.adjustBetween_21x9_And_4x3(GameContext.getCameraHolder(), 5.4f);
                CameraUtils.excludeLayer(GameContext.getCameraHolder(), "Offscreen");
                CameraUtils.excludeLayer(GameContext.getCameraHolder(), "Offscreen1");
                CameraUtils.excludeLayer(GameContext.getCameraHolder(), "CompoundButton");
                CameraUtils.excludeLayer(GameContext.getCameraHolder(), "SlideArea");
            }
		}

		/// <summary>
		/// After the base switch, achievement config is reloaded. A failure is reported and the
		/// reset still runs. The nine counters global.shop0 to global.shop8 .purchase.counter are
		/// then set to 1 or 0 from the new player's purchases.
		/// </summary>
		protected override void onChangePlayerHandler(ChangePlayerEvent evt)
		{
			base.onChangePlayerHandler(evt);
			try
			{
				AchieveManager.loadConfig("achieve");
			}
			catch (Exception ex)
			{
				GameContext.exceptionManager.registerException(ex, "");
			}
			AchieveManager.reset("achieve");
			for (int i = 0; i < 9; i++)
			{
				GameContext.GlobalVariables.setVariableValue(Str.create("global.shop" + i + ".purchase.counter"), (RescueTeamLogicHelper.isShopItemPurchased(i) ? 1 : 0));
			}
		}
		
		private void onChangeScreenSize()
		{
			updateOuterBordersSizeAndPosition();
		}
		
		/// <summary>
		/// If no profiles are available, it tries to load them from file. On failure it creates a
		/// new profiles file and shows an info window, deferring the player switch and name display
		/// until that window closes; the early return skips the normal path. Otherwise the current
		/// profile becomes the player, its name is shown, and the camera filter loads if needed.
		/// </summary>
		private void onMainMenuLoaded(UIWindowBaseObject windowObject)
		{
			if (!GameContext.Preferences.hasAvailableProfiles())
			{
				try
				{
					GameContext.Preferences.loadProfiles();
				}
				catch (Exception)
				{
					GameContext.Preferences.createProfilesFile();
					InfoWindow infoWindow = GameContext.WindowManager.openWindowWithFog<InfoWindow>(str_DataWindows_infoWindow, WindowType.System, null);
					infoWindow.setInfoText("%USER_PROFILES_INFO_FILE_ERROR%");
					infoWindow.setClosedDelegate(delegate()
					{
						GameContext.JobRunner.schedule(0, new JobCallback(delegate()
						{
							BaseBootManager.tryToChangePlayer (GameContext.Preferences.getCurrentProfile(), null);
							((rescueteam.ui.MainMenuWindow)windowObject).setUserName(GameContext.Preferences.getCurrentProfileDisplayName());
						}), "SetOrCreatePlayerJob", false, 0);
					});
					return;
				}
			}
			BaseBootManager.tryToChangePlayer (GameContext.Preferences.getCurrentProfile(), null);
			((rescueteam.ui.MainMenuWindow)windowObject).setUserName(GameContext.Preferences.getCurrentProfileDisplayName());
			BaseBootManager.loadCameraFilterIfNecessary();
		}

		/// <summary>
		/// Skipped in replay sessions. It records the last played level per mode as not yet
		/// completed, shows the HUD one job later, runs the foreword, and sets shop-dependent
		/// variables and level strings for this load.
		/// </summary>
		protected override void onLevelLoadedHandler(LevelLoadedEvent anEvent)
		{
			base.onLevelLoadedHandler(anEvent);
			if (!GameContext.isReplaySession())
			{
				int levelNum = anEvent.levelObject.getLevelNum();
				if (LogicHelper.isExtraMode())
				{
					GameContext.Preferences.setInt(GameContext.getCurrentPlayerName() + "_LAST_PLAYED_EXTRA_LEVEL", levelNum);
					GameContext.Preferences.setBool(GameContext.getCurrentPlayerName() + "_WAS_LAST_PLAYED_EXTRA_LEVEL_COMPLETED", false);
				}
				else
				{
					GameContext.Preferences.setInt(GameContext.getCurrentPlayerName() + "_LAST_PLAYED_LEVEL", levelNum);
					GameContext.Preferences.setBool(GameContext.getCurrentPlayerName() + "_WAS_LAST_PLAYED_LEVEL_COMPLETED", false);
				}
				GameContext.LevelLoader.createUnshadingTween(0.5f);

				GameContext.JobRunner.schedule(0, new JobCallback(delegate
				{
					myLevelMainUIWindow.initialize();
					this.showUI(true);
				}), "ShowLevelUIJob", false, 0);

				// The tutorial-active flag starts at 0 on every level load.
				GameContext.GlobalVariables.getVariable(SystemStrings.str_IsTutorialActive).setValue(0);

                // A pending briefing delegate is taken and cleared before it is called, so it runs
                // once even if it sets the field again. Without one, the game pauses, and 100 ms
                // later achievement listening, the first-click wait and task listening begin.
                // processShortcuts then unpauses on the first level click.
                processForeword(anEvent.levelObject, new JobCallback(delegate()
				{
					if(myBriefingCompletedDelegate != null)
					{
						JobCallback briefingCompletedDelegateLocal=myBriefingCompletedDelegate;
						myBriefingCompletedDelegate=null;
						briefingCompletedDelegateLocal();
					}
					else
					{
						if(anEvent.levelObject!=null)
						{
							AppBootstrap.setGamePaused(true);
							GameContext.JobRunner.schedule(100, new JobCallback(delegate()
							{
								AchieveManager.startListen();
								this.myWaitForFirstClick=true;
								((EELevelObject)anEvent.levelObject).startTasksListening();
							}), "gameplay:started", false, 0);
						}
					}
				}));
				// On teardown achievements stop listening. Only a level not marked completed saves
				// achievements and preferences here.
				anEvent.levelObject.addDestroyHandler(new HookHandler(delegate()
				{
					AchieveManager.stopListen();
					if(!anEvent.levelObject.isCompleted())
					{
						AchieveManager.save("achieve");
						GameContext.Preferences.save(false);
					}
				}), null);
				// Each shop-dependent variable is set from its default on every load, scaled or
				// plain, so values never compound over repeated loads. Example: default 10 with
				// coefficient 0.5 gives 5; without the purchase it gives 10.
				if(RescueTeamLogicHelper.isShopItemPurchased(1))
				{
					// The int cast truncates toward zero: a default of 7 scaled by 0.5 gives 3.5,
					// stored as 3.
					GameContext.GlobalVariables.setVariableValue(str_workTimeForWorkerBuild4k, (int)(TypeConvert.asFloat(GameContext.GlobalVariables.getVariableDefaultValue(str_workTimeForWorkerBuild4k))*GameConfig.ShopItem1Coeff()));
					GameContext.GlobalVariables.setVariableValue(str_workTimeForWorkerBuild6k, (int)(TypeConvert.asFloat(GameContext.GlobalVariables.getVariableDefaultValue(str_workTimeForWorkerBuild6k))*GameConfig.ShopItem1Coeff()));
				}
				else
				{
					GameContext.GlobalVariables.setVariableValue(str_workTimeForWorkerBuild4k, TypeConvert.asInt(GameContext.GlobalVariables.getVariableDefaultValue(str_workTimeForWorkerBuild4k)));
					GameContext.GlobalVariables.setVariableValue(str_workTimeForWorkerBuild6k, TypeConvert.asInt(GameContext.GlobalVariables.getVariableDefaultValue(str_workTimeForWorkerBuild6k)));
				}
				if(RescueTeamLogicHelper.isShopItemPurchased(2))
				{
					GameContext.GlobalVariables.setVariableValue(str_workTimeForWorker2k, (int)(TypeConvert.asFloat(GameContext.GlobalVariables.getVariableDefaultValue(str_workTimeForWorker2k))*GameConfig.ShopItem2Coeff()));
					GameContext.GlobalVariables.setVariableValue(str_workTimeForWorker3k, (int)(TypeConvert.asFloat(GameContext.GlobalVariables.getVariableDefaultValue(str_workTimeForWorker3k))*GameConfig.ShopItem2Coeff()));
					GameContext.GlobalVariables.setVariableValue(str_workTimeForWorker4k, (int)(TypeConvert.asFloat(GameContext.GlobalVariables.getVariableDefaultValue(str_workTimeForWorker4k))*GameConfig.ShopItem2Coeff()));
				}
				else
				{
					GameContext.GlobalVariables.setVariableValue(str_workTimeForWorker2k, TypeConvert.asInt(GameContext.GlobalVariables.getVariableDefaultValue(str_workTimeForWorker2k)));
					GameContext.GlobalVariables.setVariableValue(str_workTimeForWorker3k, TypeConvert.asInt(GameContext.GlobalVariables.getVariableDefaultValue(str_workTimeForWorker3k)));
					GameContext.GlobalVariables.setVariableValue(str_workTimeForWorker4k, TypeConvert.asInt(GameContext.GlobalVariables.getVariableDefaultValue(str_workTimeForWorker4k)));
				}
				if(RescueTeamLogicHelper.isShopItemPurchased(3))
				{
					GameContext.GlobalVariables.setVariableValue(str_thermometerTimeLVL29, (int)(TypeConvert.asFloat(GameContext.GlobalVariables.getVariableDefaultValue(str_thermometerTimeLVL29))*GameConfig.ShopItem3Coeff()));
				}
				else
				{
					GameContext.GlobalVariables.setVariableValue(str_thermometerTimeLVL29, TypeConvert.asInt(GameContext.GlobalVariables.getVariableDefaultValue(str_thermometerTimeLVL29)));
				}
				// Shop item 4 scales fire timers stored as level strings rather than globals; it
				// has no else branch, and only keys the level defines are changed.
				if(RescueTeamLogicHelper.isShopItemPurchased(4))
				{
					correctLevelStringValue(str_fire1_1Time, anEvent.levelObject);
					correctLevelStringValue(str_fire1_2Time, anEvent.levelObject);
					correctLevelStringValue(str_fire1_3Time, anEvent.levelObject);
					correctLevelStringValue(str_fire1_4Time, anEvent.levelObject);
					correctLevelStringValue(str_fire1_5Time, anEvent.levelObject);
					correctLevelStringValue(str_fire1_6Time, anEvent.levelObject);
					correctLevelStringValue(str_fire1_7Time, anEvent.levelObject);
					correctLevelStringValue(str_fire1_8Time, anEvent.levelObject);
					correctLevelStringValue(str_fire1_9Time, anEvent.levelObject);
					correctLevelStringValue(str_fire1_10Time, anEvent.levelObject);
					correctLevelStringValue(str_fire2_1Time, anEvent.levelObject);
					correctLevelStringValue(str_fire2_2Time, anEvent.levelObject);
					correctLevelStringValue(str_fire2_3Time, anEvent.levelObject);
					correctLevelStringValue(str_fire2_4Time, anEvent.levelObject);
					correctLevelStringValue(str_fire3_1Time, anEvent.levelObject);
					correctLevelStringValue(str_fire3_2Time, anEvent.levelObject);
					correctLevelStringValue(str_fire3_3Time, anEvent.levelObject);
				}
				if(RescueTeamLogicHelper.isShopItemPurchased(5))
				{
					GameContext.GlobalVariables.setVariableValue(str_thermometerTimeLVL31, (int)(TypeConvert.asFloat(GameContext.GlobalVariables.getVariableDefaultValue(str_thermometerTimeLVL31))*GameConfig.ShopItem5Coeff()));
				}
				else
				{
					GameContext.GlobalVariables.setVariableValue(str_thermometerTimeLVL31, TypeConvert.asInt(GameContext.GlobalVariables.getVariableDefaultValue(str_thermometerTimeLVL31)));
				}
				if(RescueTeamLogicHelper.isShopItemPurchased(8))
				{
					GameContext.GlobalVariables.setVariableValue(str_workTimeCave, (int)(TypeConvert.asFloat(GameContext.GlobalVariables.getVariableDefaultValue(str_workTimeCave))*GameConfig.ShopItem8Coeff()));
				}
				else
				{
					GameContext.GlobalVariables.setVariableValue(str_workTimeCave, TypeConvert.asInt(GameContext.GlobalVariables.getVariableDefaultValue(str_workTimeCave)));
				}
			}
		}
		
		/// <summary>
		/// Parses the level string, scales it by the shop item 4 coefficient, truncates and writes
		/// it back. For example "120" with 0.75 becomes "90". A missing or empty key is left alone.
		/// </summary>
		private void correctLevelStringValue(Str key, LevelObject levelObject)
		{
			Str levelString=levelObject.getLevelString(key);
			if(!Str.isNullOrEmpty(levelString))
			{
				int value=NIMathUtils.ParseToInt(levelString.String);
				levelObject.setLevelString(key, Str.create(((int)(value*GameConfig.ShopItem4Coeff())).ToString()));
			}
		}
		
		
		/// <summary>
		/// The HUD is hidden after the base class handles the unload.
		/// </summary>
		protected override void onLevelUnLoadedHandler(LevelUnLoadedEvent anEvent)
		{
			base.onLevelUnLoadedHandler(anEvent);
			showUI(false);
		}

		/// <summary>
		/// Constant lookups for the base class all go straight to GameConfig by key.
		/// </summary>
		public override int getIntSourceConstant(string key)
		{
			return GameConfig.GetInt(key);
		}
		
		public override float getFloatSourceConstant(string key)
		{
			return GameConfig.GetFloat(key);
		}
		
		public override bool getBoolSourceConstant(string key)
		{
			return GameConfig.GetBool(key);
		}
		
		public override Str getStrSourceConstant(string key)
		{
			return GameConfig.GetString(key);
		}

		/// <summary>
		/// Dialogs open as popups with the popup showing tween.
		/// </summary>
		public override BaseDialogWindow createDialogWindow()
		{
			return GameContext.WindowManager.openWindow<rescueteam.ui.RescueTeamDialogWindow>(BaseBootManager.str_DataWindows_DialogScreen, WindowType.Popup, new WindowManager.TweenFabricDelegate(TweenFactory.createPopupShowingTween), false);
		}
		
		/// <summary>
		/// Reads the cached purchase flags, not live purchases. The first match among item,
		/// building and sculpture wins. Any other role, or an entity lacking a cleanup component or
		/// descriptor, gets 1.
		/// </summary>
		public override float getWorkTimeCoeff(GameEntity targetEntity)
		{
			ActionCleanupComponent component=targetEntity.getComponent<ActionCleanupComponent>(ActionCleanupComponent.TypeId);
			if(component!=null)
			{
				GameObjectDescriptor gameObjectDescriptor=component.myGameObjectDescriptor;
				if(gameObjectDescriptor!=null)
				{
					Str roleType=gameObjectDescriptor.getRoleType();
					if(myShopItemPurchased.get(1) && roleType==RescueTeamStrings.str_item)
					{
						return GameConfig.ShopItem1Coeff();
					}
					else
					{
						if (myShopItemPurchased.get(2) && roleType==RescueTeamStrings.str_building)
						{
							return GameConfig.ShopItem2Coeff();
						}
						else
						{
							if(myShopItemPurchased.get(5) && roleType==RescueTeamStrings.str_sculpture)
							{
								return GameConfig.ShopItem5Coeff();
							}
						}
					}
				}
			}
			return 1;
		}
		
		/// <summary>
		/// Marks a purchase in the static cache at once, before the next gameplay-mode refresh.
		/// </summary>
		public static void setShopItemPurchased(int index)
		{
			myShopItemPurchased.set(index, true);
		}
		
		/// <summary>
		/// Rebuilds the cached purchase flags from saved purchases for each index the loop covers.
		/// </summary>
		protected override void onSetGameplayModeHandler(GameplayModeEvent evt)
		{
			for (int i = 0; i < 10; i++)
			{
				myShopItemPurchased.set(i, RescueTeamLogicHelper.isShopItemPurchased(i));
			}
		}

		/// <summary>
		/// True at construction; set again when gameplay starts after a foreword and cleared by the
		/// first level click.
		/// </summary>
		public bool myWaitForFirstClick=true;
		
		private static readonly Str str_DataWindows_PauseGameBoxCollector = Str.create("Data/Windows/PauseGameBoxCollector");
		
		private static readonly Str str_DataWindows_PauseGameBoxStandard = Str.create("Data/Windows/PauseGameBoxStandard");
		
		private static readonly Str str_DataWindows_options = Str.create("Data/Windows/options");
		
		private static readonly Str str_DataWindows_achieves = Str.create("Data/Windows/achieves");
		
		private static readonly Str str_DataWindows_ShopBox = Str.create("Data/Windows/ShopBox");

		private static readonly Str str_DataWindows_AchieveFound = Str.create("Data/Windows/AchieveFound");

		private static readonly Str str_DataWindows_CraftCompleteWindow = Str.create("Data/Windows/CraftCompleteWindow");

		private static readonly Str str_DataWindows_LevelWinPopup = Str.create("Data/Windows/LevelWinPopup");

		private static readonly Str str_DataWindows_authors = Str.create("Data/Windows/authors");
		
		private static readonly Str str_DataWindows_changePlayerWindow = Str.create("Data/Windows/changePlayerWindow");
		
		private static readonly Str str_DataWindows_mainMenuStandard = Str.create("Data/Windows/mainMenuStandard");
		
		private static readonly Str str_DataWindows_mainMenuCollector = Str.create("Data/Windows/mainMenuCollector");
		
		private static readonly Str str_DataWindows_mapExtra = Str.create("Data/Windows/mapExtra");

		private static readonly Str str_DataWindows_map = Str.create("Data/Windows/map");
		
		private static readonly Str str_DataWindows_debugMap = Str.create("Data/Windows/debugMap");
		
		private static readonly Str str_DataWindows_infoWindow = Str.create("Data/Windows/infoWindow");
		
		private static readonly Str str_DataWindows_evidence = Str.create("Data/Windows/evidence");
		
		private static readonly Str str_DataWindows_criminalTags = Str.create("Data/Windows/criminalTags");
		
		private static readonly Str str_DataWindows_MessageGodBox = Str.create("Data/Windows/MessageGodBox");
		
		private static readonly Str str_DataWindows_ExtraBox = Str.create("Data/Windows/ExtraBox");
		
		private static readonly Str str_DataWindows_ExtraBox1 = Str.create("Data/Windows/ExtraBox1");
		
		/// <summary>
		/// Read by the delayed show job; hidePreloader clears it so a pending show is skipped.
		/// </summary>
		private static bool showText=true;
		
		/// <summary>
		/// Level string keys for fire timers, scaled by shop item 4 on level load.
		/// </summary>
		private static readonly Str str_fire1_1Time=Str.create("fire1_1Time");
		
		private static readonly Str str_fire1_2Time=Str.create("fire1_2Time");
		
		private static readonly Str str_fire1_3Time=Str.create("fire1_3Time");
		
		private static readonly Str str_fire1_4Time=Str.create("fire1_4Time");
		
		private static readonly Str str_fire1_5Time=Str.create("fire1_5Time");
		
		private static readonly Str str_fire1_6Time=Str.create("fire1_6Time");
		
		private static readonly Str str_fire1_7Time=Str.create("fire1_7Time");
		
		private static readonly Str str_fire1_8Time=Str.create("fire1_8Time");
		
		private static readonly Str str_fire1_9Time=Str.create("fire1_9Time");
		
		private static readonly Str str_fire1_10Time=Str.create("fire1_10Time");
		
		private static readonly Str str_fire2_1Time=Str.create("fire2_1Time");
		
		private static readonly Str str_fire2_2Time=Str.create("fire2_2Time");
		
		private static readonly Str str_fire2_3Time=Str.create("fire2_3Time");
		
		private static readonly Str str_fire2_4Time=Str.create("fire2_4Time");
		
		private static readonly Str str_fire3_1Time=Str.create("fire3_1Time");
		
		private static readonly Str str_fire3_2Time=Str.create("fire3_2Time");
		
		private static readonly Str str_fire3_3Time=Str.create("fire3_3Time");
		
		/// <summary>
		/// Global variable names reset from defaults, or scaled by a shop coefficient, on every
		/// level load.
		/// </summary>
		private static readonly Str str_workTimeCave=Str.create("workTimeCave");
		
		private static readonly Str str_workTimeForWorker2k=Str.create("workTimeForWorker2k");
		
		private static readonly Str str_workTimeForWorker3k=Str.create("workTimeForWorker3k");
		
		private static readonly Str str_workTimeForWorker4k=Str.create("workTimeForWorker4k");
		
		private static readonly Str str_workTimeForWorkerBuild4k=Str.create("workTimeForWorkerBuild4k");
		
		private static readonly Str str_workTimeForWorkerBuild6k=Str.create("workTimeForWorkerBuild6k");
		
		private static readonly Str str_thermometerTimeLVL29=Str.create("thermometerTimeLVL29");
		
		private static readonly Str str_thermometerTimeLVL31=Str.create("thermometerTimeLVL31");
		
		/// <summary>
		/// Static purchase cache read by getWorkTimeCoeff; filled by onSetGameplayModeHandler and
		/// setShopItemPurchased.
		/// </summary>
		private static readonly BoolFlagSet<bool> myShopItemPurchased=new BoolFlagSet<bool>(8);
		
		/// <summary>
		/// Routes UI action strings. Anything unmatched that starts with PLAY_LEVEL_ passes the
		/// remainder to playLevel; for example PLAY_LEVEL_12 passes "12". Other strings are
		/// ignored.
		/// </summary>
		private void onActionEvent(ActionEvent evt)
		{
			switch(evt.ACTION)
			{
				case "REPLAY_LEVEL":
                {
					replayLevel();
					break;
				}
				case "PLAY_NEXT_LEVEL":
                {
					playNextLevel();
					break;
				}
				case "REPLAY_LEVEL_WITH_CONFIRMATION":
                {
					ConfirmationWindowMesh restartConfirmation=GameContext.WindowManager.openWindowWithFog<ConfirmationWindowMesh>(FeatureFlags.getConfirmationWindowPath(), WindowType.System, null);
					restartConfirmation.setFirstText("%RESTART_LEVEL?%");
					restartConfirmation.setActionButtonText("%YES_BTN%");
					restartConfirmation.setCancelButtonText("%NO_BTN%");
					restartConfirmation.setActionDelegate(delegate()
					{
						replayLevel();
					});
					break;
				}
				// Opens only if the pause window exists and is hidden, and no tutorial, start
				// window, foreword comic, achievement tooltip or craft window is showing. The
				// tutorial script state is saved in OptionsWindow.lastTutorialScriptsState, and
				// enabled scripts are switched off while paused.
				case "PAUSE_GAME":
                {
					if(myPauseWindow!=null && !myPauseWindow.isActive() && !TutorialManager.isTutorialActive() && (!(RescueTeamLevel.myLevelStartWindow!=null) || !RescueTeamLevel.myLevelStartWindow.isActive()) && LevelObject.getLevelObject().getForewordComics()==null && (!(myAchieveFoundTooltip!=null) || !myAchieveFoundTooltip.isActive()) && (!(myCraftCompleteWindow!=null) || !myCraftCompleteWindow.isActive()))
					{
						OptionsWindow.lastTutorialScriptsState=ManuscriptEngine.isEnabledScriptsForType(SystemStrings.str_tutorial);
						if(OptionsWindow.lastTutorialScriptsState)
						{
							ManuscriptEngine.enableScriptsForType(SystemStrings.str_tutorial, false);
						}
						myPauseWindow.showNow();
					}
					break;
				}
				// After confirmation, the map is picked by how it was last entered, as stored by
				// the GOTO_* cases below. Any other stored value loads nothing.
				case "GOTO_MAP_WITH_CONFIRMATION":
                {
					ConfirmationWindowMesh mapConfirmation=GameContext.WindowManager.openWindowWithFog<ConfirmationWindowMesh>(FeatureFlags.getConfirmationWindowPath(), WindowType.System, null);
					mapConfirmation.setFirstText("%GOTO_MAP?%");
					mapConfirmation.setActionButtonText("%YES_BTN%");
					mapConfirmation.setCancelButtonText("%NO_BTN%");
					mapConfirmation.setActionDelegate(delegate
					{
						GameContext.SoundManager.releaseStream();
						string key = GameContext.Preferences.getString("LAST_MAP_ENTER_ACTION");
						if (key == "GOTO_DEBUG_MAP")
						{
							GameContext.LevelLoader.loadLevelOrWindow(str_DataWindows_debugMap, 0);
						}
						else
						{
							if (key == "GOTO_MAP_FROM_LOBBY" || key == "GOTO_MAP")
							{
								GameContext.LevelLoader.loadLevelOrWindow(str_DataWindows_map, 0);
							}
							else
							{
								if (key == "GOTO_EXTRA_MAP_FROM_LOBBY" || key == "GOTO_EXTRA_MAP")
								{
									GameContext.LevelLoader.loadLevelOrWindow(str_DataWindows_mapExtra, 0);
								}
							}
						}
					});
					break;
				}
				// Records the entry route first. The briefing comic plays before the map until the
				// flag is set, and the flag is set only after the briefing completes. These keys
				// carry no player prefix, so they are shared by all profiles.
				case "GOTO_EXTRA_MAP_FROM_LOBBY":
                case "GOTO_EXTRA_MAP":
                {
					GameContext.Preferences.setString("LAST_MAP_ENTER_ACTION", evt.ACTION);
					if(GameContext.Preferences.getBool("EXTRA_MAP_COMICS_PLAYED", false))
					{
						GameContext.LevelLoader.loadLevelOrWindow(str_DataWindows_mapExtra, 0);
					}
					else
					{
						loadAndRunBriefing(false, "MapExtra", new JobCallback(delegate()
						{
							GameContext.Preferences.setBool("EXTRA_MAP_COMICS_PLAYED", true);
							GameContext.LevelLoader.loadLevelOrWindow(str_DataWindows_mapExtra, 0);
						}));
					}
					break;
				}
				case "GOTO_MAP_FROM_LOBBY":
                case "GOTO_MAP":
                {
					GameContext.Preferences.setString("LAST_MAP_ENTER_ACTION", evt.ACTION);
					if(GameContext.Preferences.getBool("MAP_COMICS_PLAYED", false))
					{
						GameContext.LevelLoader.loadLevelOrWindow(str_DataWindows_map, 0);
					}
					else
					{
						loadAndRunBriefing(false, "Map", new JobCallback(delegate()
						{
							GameContext.Preferences.setBool("MAP_COMICS_PLAYED", true);
							GameContext.LevelLoader.loadLevelOrWindow(str_DataWindows_map, 0);
						}));
					}
					break;
				}
				case "GOTO_DEBUG_MAP":
                {
					GameContext.Preferences.setString("LAST_MAP_ENTER_ACTION", evt.ACTION);
					GameContext.LevelLoader.loadLevelOrWindow(str_DataWindows_debugMap, 0);
					break;
				}
				// The main menu layout follows collector mode, the same switch used for the pause
				// window.
				case "GOTO_MENU":
                {
					if(FeatureFlags.isLevelsCollectorMode())
					{
						GameContext.LevelLoader.loadLevelOrWindow(str_DataWindows_mainMenuCollector, 0);
					}
					else
					{
						GameContext.LevelLoader.loadLevelOrWindow(str_DataWindows_mainMenuStandard, 0);
					}
					break;
				}
				case "GOTO_EVIDENCE":
                {
					GameContext.WindowManager.openWindowWithShadingTween<EvidenceWindow>(str_DataWindows_evidence, WindowType.System, true);
					break;
				}
				case "GOTO_CRIMINAL_TAGS":
                {
					GameContext.WindowManager.openWindowWithShadingTween<CriminalTagsWindow>(str_DataWindows_criminalTags, WindowType.System, true);
					break;
				}
				case "GOTO_OPTIONS":
                {
					GameContext.WindowManager.openWindowWithFog<rescueteam.ui.RescueTeamOptionsWindow>(str_DataWindows_options, WindowType.System, new WindowManager.TweenFabricDelegate(TweenFactory.createShadeShowingTweenForMainMenu));
					break;
				}
				case "GOTO_ACHIEVES":
                {
					GameContext.WindowManager.openWindowWithFog<rescueteam.ui.AchievesWindow>(str_DataWindows_achieves, WindowType.System, new WindowManager.TweenFabricDelegate(TweenFactory.createShadeShowingTweenForMainMenu));
					break;
				}
				case "GOTO_SCIENCE":
                {
					GameContext.WindowManager.openWindowWithShadingTween<ShopWindow>(str_DataWindows_ShopBox, WindowType.System, true);
					break;
				}
				case "GOTO_AUTHORS":
                {
					openAuthorsWindow();
					break;
				}
				// The extra box layout depends on whether level guides are shown.
				case "EXTRA_WINDOW":
                {
					if(GameConfig.ShowLevelGuides())
					{
						GameContext.WindowManager.openWindowWithShadingTween<rescueteam.ui.extra.ExtraBoxWindow>(str_DataWindows_ExtraBox, WindowType.System, true);
					}
					else
					{
						GameContext.WindowManager.openWindowWithShadingTween<rescueteam.ui.extra.ExtraBoxWindow>(str_DataWindows_ExtraBox1, WindowType.System, true);
					}
					break;
				}
				case "CHANGE_PLAYER":
                {
					openChangePlayerWindow();
					break;
				}
				case "ADD_GLOBAL_RESOURCE":
                {
					addGlobalResource();
					break;
				}
				default:
				{
					if(evt.ACTION.IndexOf("PLAY_LEVEL_")==0)
					{
						this.playLevel(evt.ACTION.Substring("PLAY_LEVEL_".Length));
					}
					break;
				}
			}
		}
	}
}
