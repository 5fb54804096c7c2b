/*
 * Runs one rescue level from load to teardown. On load it resets the static speed coefficients and
 * subscribes to game events for sounds, achievement counters, boosters, the lift and helicopters.
 * Each subscription is paired with a destroy handler that removes it again. The start sequence
 * runs as a delayed job, then an optional start dialog, then the level start window, then a
 * click-to-start caption that fires "gameplay:started". Boosters named in the level properties are
 * kept sorted by enable time. A booster's 1-based position in that list indexes the array of end
 * jobs, and each end job fires the finish event that reverts the booster's effect. Helicopters get
 * tweens that lift or lower the sprite while moving its shadow the opposite way, and many
 * references live in static fields shared by every level instance.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using App.Settings;
using Behaviours;
using LevelEditing;
using Synchronization;
using rescueteam.logic;
using rescueteam.ui;
using ni.ai.b3;
using ni.animation;
using ni.animation.mesh;
using ni.events;
using ni.game.achievements;
using ni.game.based;
using ni.game.based.text;
using ni.game.briefings;
using ni.game.gameresources.events;
using ni.game.logic;
using ni.game.logic.actions;
using ni.game.logic.features;
using ni.game.logic.workqueue;
using ni.game.spots;
using ni.game.tutorial;
using ni.game.units;
using ni.manuscript;
using ni.manuscript.expressions;
using ni.manuscript.expressions.functions;
using ni.ui;
using ni.utils; using Entity = a.Entity; using AppBootstrap = a.AppBootstrap; using NumberTween = c.NumberTween; using TweenGroup = c.TweenGroup; using TransformDataComponent2 = e.TransformDataComponent2;
using ni.utils.calc;
using ni.utils.math;
using ni.utils.str;

namespace rescueteam
{
	
	/// <summary>
	/// Level object for the rescue game. It extends the editor level with a start-window title,
	/// description and icon, booster timing, and per-level gameplay wiring.
	/// </summary>
	public class RescueTeamLevel : EELevelObject
	{
		private static readonly Str str_DataWindows_LevelStartWindow = Str.create("Data/Windows/LevelStartWindow");
		private static readonly Str str_effectsphere1rotate = Str.create("effectsphere1rotate");
		/// <summary>
		/// Static, so it is shared by every level instance.
		/// </summary>
		private static int randomIndex;
		
		/// <summary>
		/// Completed-task count from the previous TriggerEvent. The task-sound listener plays a
		/// sound only when the fresh count is higher than this value. Both counters are static, so
		/// they keep their values between level instances.
		/// </summary>
		private static uint previousCountCompletedTasks = 0;
		private static uint currentCountCompletedTasks = 0;

		/// <summary>
		/// Set in onEntityLoaded to the entity whose role is "herobase". onLoaded makes the special
		/// selector blink over it when it is not null.
		/// </summary>
		public Entity myWorkerBase;
		private string myLevelWindowTitle;
		private string myLevelWindowDescription;
		private string myLevelWindowIcon;

		/// <summary>
		/// Boosters read from level properties whose name contains "booster.", sorted ascending by
		/// timeToEnable. A booster's position plus one is its button index.
		/// </summary>
		private readonly List<BoosterTimePair> myBoosterNamesAndTimes = new List<BoosterTimePair>();
		/// <summary>
		/// Indexed by the 1-based button index, so slot 0 stays unused and the array needs one more
		/// slot than the booster count. Each slot holds the pending job that ends a timed booster.
		/// </summary>
		private readonly ScheduledJob[] myBoosterEndJobs = new ScheduledJob[GameConfig.BoostersCount() + 1];
		private readonly Dictionary<Str, IListenerHolder> myBoosterClickListeners = new Dictionary<Str, IListenerHolder>();
		private readonly Dictionary<Str, ScheduledJob> myBoosterClickJobs = new Dictionary<Str, ScheduledJob>();

		/// <summary>
		/// Becomes true once the first PopupToggleEvent after the start caption appears, while the
		/// game is not paused. It stops the gameplay-start event from firing twice.
		/// </summary>
		private static bool myStartGameplay;
		/// <summary>
		/// The single fog screen opened with the level start window. showStartLevelText removes it
		/// through removeFog.
		/// </summary>
		private static BaseObject fogScreen = null;

		/// <summary>
		/// Per-vehicle run and job multipliers. They are static, so onLoaded must reset them or a
		/// booster value from the previous level would carry over. Boosters change only the run
		/// multipliers; the takeoff and landing tweens divide their durations by the helicopter run
		/// multiplier.
		/// </summary>
		public static float myHelicopterRunSpeedCoeff = 1f;
		public static float myHelicopterJobSpeedCoeff = 1f;
		public static float myBoatRunSpeedCoeff = 1f;
		public static float myBoatJobSpeedCoeff = 1f;
		public static float myBulldozerRunSpeedCoeff = 1f;
		public static float myBulldozerJobSpeedCoeff = 1f;
		public static float myCraneRunSpeedCoeff = 1f;
		public static float myCraneJobSpeedCoeff = 1f;
		public static float myLiftCabineRunSpeedCoeff = 1f;
		public static float myLiftCabineJobSpeedCoeff = 1f;
		public static float myPlaneRunSpeedCoeff = 1f;
		public static float myPlaneJobSpeedCoeff = 1f;
		public static float myTrainRunSpeedCoeff = 1f;
		public static float myTrainJobSpeedCoeff = 1f;
		/// <summary>
		/// Job multipliers for fireman, medic and policeman. onLoaded sets them to a configured
		/// value when the matching shop item is purchased.
		/// </summary>
		public static float myFiremanJobSpeedCoeff = 1f;
		public static float myMedicJobSpeedCoeff = 1f;
		public static float myPolicemanJobSpeedCoeff = 1f;

		private static readonly Str strHerobase = Str.create("herobase");
		private static readonly Str str_liftcable = Str.create("liftcable");
		
		/// <summary>
		/// Roles whose presence makes addSoundOnLvl start a delayed ambient sound. The paired
		/// variables below stop that sound once they reach the object count.
		/// </summary>
		private static readonly Str snake = Str.create("snake");
		private static readonly Str maroder = Str.create("maroder");
		private static readonly Str sandfog = Str.create("sandfog");
		private static readonly Str sandwirl = Str.create("sandwirl");
		private static readonly Str barrier26 = Str.create("barrier26");
		private static readonly Str lightingrod = Str.create("lightingrod");
		
		private static readonly Str snakeVar = Str.create("snakeKill");
		private static readonly Str maroderVar = Str.create("maroderOnLvl");
		private static readonly Str sandfogVar = Str.create("installationscentistOff");
		private static readonly Str lightingrodVar = Str.create("lightingrodActivated");

		/// <summary>
		/// One selector effect shared by all level instances. It is created on first use and
		/// parked, not destroyed, by removeSpecialSelector.
		/// </summary>
		private static MeshAnimator mySpecialSelector;
		/// <summary>
		/// Fade-in, hold, fade-out group built once per level instance. Its completion calls
		/// removeSpecialSelector.
		/// </summary>
		private Tween mySpecialSelectorTween;

		private static readonly Str str_manLogicForLiftAvailable = Str.create("manLogicForLiftAvailable");
		private static readonly Str str_liftArrivedHome = Str.create("liftArrivedHome");

		private static readonly Str str_landingTween = Str.create("landingTween");

		/// <summary>
		/// Delayed job that opens the start dialog. It is cleared to null when it fires, so the
		/// pause listener no longer tries to resume it.
		/// </summary>
		private ScheduledJob myStartDialogJob = null;
		private Dialog myStartDialog = null;
		private IListenerHolder myPauseWindowListener = null;

		/// <summary>
		/// Works as a 0/1 flag. It becomes 1 when a person buys the lift, which disables clicks on
		/// every lift target. It returns to 0 when liftArrivedHome turns positive, which re-enables
		/// those clicks.
		/// </summary>
		private int myPersonsWaitingLiftCounter = 0;
		/// <summary>
		/// Built lazily the first time a lift purchase is seen, from all entities with role
		/// "manLogicForLiftAvailable" at that moment. Later calls reuse the same array.
		/// </summary>
		private GameEntity[] myLiftTargets = null;

		private List<GameEntity> myBoosterUpgradeEntitiesList = null;

		public static readonly Str str_tutorial_ = Str.create("tutorial_");
		
		/// <summary>
		/// Non-null only while the gather booster is active. onFinishBooster and the destroy
		/// handler unlisten it and set it back to null.
		/// </summary>
		private IListenerHolder myAddLabelActionEventListenerHolder = null;
		private IListenerHolder myBoosterRemoveBlockersListenerHolder = null;
		private IListenerHolder myBoosterUpgradeProductionListenerHolder = null;

		/// <summary>
		/// Static listener that detects the first click after the start caption appears.
		/// showStartLevelText registers it once, and the destroy handler clears it.
		/// </summary>
		private static IListenerHolder myGameplayPauseEventListenerHolder = null;

		/// <summary>
		/// True from the moment showStartLevelText registers the pause listener until the level's
		/// destroy handler removes it.
		/// </summary>
		public static bool isGameplayPauseEventListenerInitialized()
		{
			return myGameplayPauseEventListenerHolder != null;
		}

		/// <summary>
		/// Stateless commands shared by all instances. One darkens the scene before the start
		/// dialog; the other lifts the darkening when the start window begins to hide.
		/// </summary>
		private static readonly DarkenAllObjects darkenAllObjects = new DarkenAllObjects();
		private static readonly RemoveDarkenAllObjects removeDarkenAllObjects = new RemoveDarkenAllObjects();

		/// <summary>
		/// Static bird flocks, created once on the first non-test load. Each load activates them
		/// and each destroy handler deactivates them.
		/// </summary>
		private static BirdsHolder myGullHolder, myEagleHolder, myBird3Holder;
		
		private static Tween myLevelStartWindowTween;

		/// <summary>
		/// Static "click to continue" caption, built lazily in showStartLevelText and moved to the
		/// persistent root so it outlives the level.
		/// </summary>
		private static TextObjectTMP myStartLevelText;

		private static readonly Str str_effectResPickupName = Str.create( "effectrespickup" );
		private static readonly Str str_effectDotName = Str.create( "effectdot" );

		private static Tween myStartLevelTextTween;
		public static LevelStartWindow myLevelStartWindow;

		/// <summary>
		/// Both size arguments are ignored; the editor structure is built with a null argument.
		/// </summary>
		public override void prepareForEditor(int xSize, int ySize)
		{
			prepareStructure(null);
		}
		
		public string getLevelWindowTitle()
		{
			return myLevelWindowTitle;
		}

		public string getLevelWindowDescription()
		{
			return myLevelWindowDescription;
		}

		public string getLevelWindowIcon()
		{
			return myLevelWindowIcon;
		}

		/// <summary>
		/// Newbie difficulty adds a configured number of seconds to the base three-star time limit;
		/// other difficulties use the base value unchanged.
		/// </summary>
		override public float getLevel3StarsTime()
		{
			if (GameContext.getDifficulty() == RescueTeamStrings.str_newbie)
			{
				return base.getLevel3StarsTime() + GameConfig.NewbieMode3StarsExtraTime();
			}
			return base.getLevel3StarsTime();
		}

		/// <summary>
		/// Writes each start-window text only when it is non-empty, then the base data. After
		/// loading, the title and description are never empty, so saving a level that used the
		/// placeholder stores the placeholder text itself.
		/// </summary>
		override public void serialize( ni.serialization.JsonSerializer serializer )
		{
			if ( !string.IsNullOrEmpty ( myLevelWindowTitle ) )
			{
				serializer.add ( "levelWindowTitle", myLevelWindowTitle );
			}
			if ( !string.IsNullOrEmpty ( myLevelWindowDescription ) )
			{
				serializer.add ( "levelWindowDescription", myLevelWindowDescription );
			}
			if ( !string.IsNullOrEmpty ( myLevelWindowIcon ) )
			{
				serializer.add ( "levelWindowIcon", myLevelWindowIcon );
			}
			base.serialize ( serializer );
		}

		/// <summary>
		/// The base data is read first because getLevelNum, used for the placeholders, depends on
		/// it. A missing title or description becomes a localization key built from the level
		/// number; for level 7 the title becomes "%levelWindowTitle7%". The icon has no fallback
		/// and stays "" when absent.
		/// </summary>
		override protected void _unSerializeImpl( ni.serialization.JsonSerializer serializer, bool callOnCreate)
		{
			base._unSerializeImpl ( serializer, callOnCreate );
			myLevelWindowTitle = serializer.getString ( "levelWindowTitle", "" );
			if ( string.IsNullOrEmpty ( myLevelWindowTitle ) )
			{
				myLevelWindowTitle = "%levelWindowTitle" + getLevelNum () + "%";
			}
			myLevelWindowDescription = serializer.getString ( "levelWindowDescription", "" );
			if ( string.IsNullOrEmpty ( myLevelWindowDescription ) )
			{
				myLevelWindowDescription = "%levelWindowDescription" + getLevelNum () + "%";
			}
			myLevelWindowIcon = serializer.getString ( "levelWindowIcon", "" );
		}

		override protected void onEntityLoaded(int layer, Entity entity)
		{
			base.onEntityLoaded(layer, entity);
			// The role component is read before the test check, so every loaded entity is expected
			// to have one.
			var roleComponent = entity.getComponent<InteractionComponent> ( InteractionComponent.TypeId );
			if ( GameContext.isTest() )
			{
				return;
			}
			if ( roleComponent.getRole() == strHerobase )
			{
				myWorkerBase = entity;
			}
			else if ( roleComponent.getRole() == str_liftcable )
			{
				// Lift cables load fully transparent; the shader update applies the new alpha to
				// the renderer.
				var mc = entity.getComponent<MeshAnimatorComponent>( MeshAnimatorComponent.TypeId );
				mc.getMeshAnimator().rendererHolder.setAlpha( 0f );
				mc.getMeshAnimator().rendererHolder.updateShader();
			}

		}

		private static void addFog()
		{
			// Overwrites the static reference, so only the most recent fog screen can be removed
			// by removeFog.
			fogScreen = GameContext.windowManager.createFogScreen(WindowType.System);
			fogScreen.name = "fog: levelLoaded";
		}


		private static void removeFog()
		{
			// Null check and reset make repeated calls harmless.
			if ( fogScreen != null )
			{
				fogScreen.destroy();
				fogScreen = null;
			}
		}


		
		override public void onLoaded()
		{
			// All coefficients are static, so they return to their neutral value of 1 before the
			// base load uses them. The three job multipliers for fireman, medic and policeman
			// depend on purchased shop items 9, 11 and 10.
			myWorkerRunSpeedCoeff = 1f;
			myWorkerJobSpeedCoeff = 1f;
			myCharacterRunSpeedCoeff = 1f;
			myCharacterJobSpeedCoeff = 1f;
			myHelicopterRunSpeedCoeff = 1f;
			myHelicopterJobSpeedCoeff = 1f;
			myBoatRunSpeedCoeff = 1f;
			myBoatJobSpeedCoeff = 1f;
			myBulldozerRunSpeedCoeff = 1f;
			myBulldozerJobSpeedCoeff = 1f;
			myCraneRunSpeedCoeff = 1f;
			myCraneJobSpeedCoeff = 1f;
			myLiftCabineRunSpeedCoeff = 1f;
			myLiftCabineJobSpeedCoeff = 1f;
			myPlaneRunSpeedCoeff = 1f;
			myPlaneJobSpeedCoeff = 1f;
			myTrainRunSpeedCoeff = 1f;
			myTrainJobSpeedCoeff = 1f;
			myFiremanJobSpeedCoeff = RescueTeamLogicHelper.isShopItemPurchased(9) ? GameConfig.ShopItem9Coeff() : 1f;
			myMedicJobSpeedCoeff = RescueTeamLogicHelper.isShopItemPurchased(11) ? GameConfig.ShopItem11Coeff() : 1f;
			myPolicemanJobSpeedCoeff = RescueTeamLogicHelper.isShopItemPurchased(10) ? GameConfig.ShopItem10Coeff() : 1f;
			base.onLoaded();

			// Test runs skip all visuals, listeners and start-up jobs below, keeping only the
			// coefficient reset and base loading.
			if ( GameContext.isTest() )
			{
				return;
			}

			// Each flock is created and configured once, then reused by later levels; the z of
			// each flock is derived from the grid layer's z.
			if ( myEagleHolder == null )
			{
				myEagleHolder = new BirdsHolder();
				myEagleHolder.setup( Str.create( "birds1"), SystemStrings.str_run1, getGridLayer().transform.position.z - 92, 30000, 60000, 0.025f, 1, 1.2f);
			}
			myEagleHolder.activate();
			
			if ( myGullHolder == null )
			{
				myGullHolder = new BirdsHolder();
				myGullHolder.setup( Str.create( "birds2"), SystemStrings.str_run1, getGridLayer().transform.position.z - 91, 10000, 60000, 0.025f, 0.5f, 0.7f);
			}
			myGullHolder.activate();
			
			if ( myBird3Holder == null )
			{
				myBird3Holder = new BirdsHolder();
				myBird3Holder.setup( Str.create( "birds3"), SystemStrings.str_run0, getGridLayer().transform.position.z - 91.5f, 50000, 60000, 0.025f, 0.5f, 0.7f);
			}
			myBird3Holder.activate();

			
			// The start dialog and start window flow runs only when the level has no foreword
			// comic. The scene is darkened and the tutorial fog opened until the dialog or start
			// window takes over.
			if (getForewordComics() == null)
			{
				darkenAllObjects.execute(null, Time.deltaTime);
				TutorialManager.openFogScreen();
				// Captured by the pause listener. It records whether the tutorial fog was open
				// when the pause window opened, so closing the pause window reopens the fog only
				// in that case.
				var wasTutorialFogScreen = true;

				myPauseWindowListener = GameContext.eventManager.registerListener<PauseWindowEvent>(
					evt =>
					{
						// Opening the pause window stops the pending start-dialog job and hides
						// the tutorial fog. Closing it resumes the job if it is still pending and
						// restores the fog.
						if (evt.isOpen)
						{
							if (myStartDialogJob != null && !myStartDialogJob.isStopped)
							{
								GameContext.jobManager.stop(myStartDialogJob);
							}

							wasTutorialFogScreen = TutorialManager.isFogScreenOpened();
							if (wasTutorialFogScreen)
							{
								TutorialManager.closeFogScreen();
							}
						}
						else
						{
							if (myStartDialogJob != null && myStartDialogJob.isStopped)
							{
								GameContext.jobManager.resume(myStartDialogJob);
							}

							if (wasTutorialFogScreen && !TutorialManager.isFogScreenOpened())
							{
								TutorialManager.openFogScreen();
							}
						}
					});

				myStartDialog = getDialog("startDialog");


				// Fires 1200 ms after load. The job stops itself and clears the field first, so
				// the pause listener finds null and does not resume a job that already ran.
				myStartDialogJob = GameContext.jobManager.doInMainThread(1200, () =>
				{
					GameContext.jobManager.stop(myStartDialogJob);
					myStartDialogJob = null;

					// With a start dialog, the flow continues in onStartDialogCompleted. Without
					// one, the pause listener is released, the fog closed and the start window
					// shown at once.
					if (myStartDialog != null)
					{
						GameContext.getGame().processDialog(myStartDialog, onStartDialogCompleted);
					}
					else
					{
						if (myPauseWindowListener != null)
						{
							myPauseWindowListener.unlisten();
						}

						TutorialManager.closeFogScreen();
						showLevelStartWindow();
					}
				}, "DialogStarterJob", false, 0);
			}

			// Every produced resource increments the variable of the same name by the produced
			// amount. Resources with no such variable are ignored.
			listenEvents<ResourceProducedEvent>((evt) => {
				CalcVarBase variable = GameContext.variableManager.tryGetVariable(evt.RESOURCE_NAME);
				if( variable != null )
				{
					variable.inc(evt.AMOUNT);
				}
			});	

			// Every script of tutorial type calls afterTutorialCommandExecuteHolder after each
			// command, so the hint preference can cut the tutorial short.
			for (var i = 0; i < myScripts.Count; ++i) 
			{
				var script = myScripts[i];
				if ( script.getType() == SystemStrings.str_tutorial )
				{
					script.addAfterCommandExecuteDelegate ( afterTutorialCommandExecuteHolder );
				}
			}
			
			// Undoes the load-time setup when the level is destroyed: flocks, caption, booster
			// listeners, start window, start job, pause listener and special selector. Holders are
			// set to null after unlisten so later code sees them as gone.
			addDestroyHandler ( () =>
			{
				myEagleHolder.deactivate();
				myGullHolder.deactivate();
				myBird3Holder.deactivate();
				if ( myStartLevelText != null )
				{
					myStartLevelText.setActive ( false );
				}
				TweenManager.stop ( myStartLevelTextTween );
				if ( myAddLabelActionEventListenerHolder != null )
				{
					myAddLabelActionEventListenerHolder.unlisten();
					myAddLabelActionEventListenerHolder = null;
				}
				if ( myBoosterRemoveBlockersListenerHolder != null )
				{
					myBoosterRemoveBlockersListenerHolder.unlisten();
					myBoosterRemoveBlockersListenerHolder = null;
				}
				if ( myBoosterUpgradeProductionListenerHolder != null )
				{
					myBoosterUpgradeProductionListenerHolder.unlisten();
					myBoosterUpgradeProductionListenerHolder = null;
				}
				TweenManager.stop ( myLevelStartWindowTween );
				if ( myLevelStartWindow != null )
				{
					myLevelStartWindow.removeOnHideDelegate ( showStartLevelText );
					myLevelStartWindow.hideNow();
				}
				GameContext.jobManager.stop ( myStartDialogJob );
				myStartDialogJob = null;
				if ( myPauseWindowListener != null )
				{
					myPauseWindowListener.unlisten();
					myPauseWindowListener = null;
				}
				if ( myStartDialog != null )
				{
					myStartDialog.destroy();
				}
				if ( myGameplayPauseEventListenerHolder != null )
				{
					myGameplayPauseEventListenerHolder.unlisten();
					myGameplayPauseEventListenerHolder = null;
				}
				removeSpecialSelector();
			});

			// Registers how new entities of the worker and helicopter roles are built: each gets
			// its animator, the runToWork behaviour tree and a starting sequence (run0 for
			// workers, work0 for helicopters).
			GameContext.entityManager.registerRoleFabric( SystemStrings.str_worker, () =>
			{
				var worker = createEntityForAnimator( GameConfig.WorkerMaName(), SystemStrings.str_run0, null );
				UnitsManager.insertBrain( worker, AIEngine.getBTree( SystemStrings.str_runToWork ) );
				worker.getComponent< MeshAnimatorComponent >( MeshAnimatorComponent.TypeId ).getMeshAnimator().setSequence( SystemStrings.str_run0, SequenceSwitchType.Normal );
				return worker;
			});
			GameContext.entityManager.registerRoleFabric( RescueTeamStrings.str_helicopter, () =>
			{
				var helicopter = createEntityForAnimator( RescueTeamStrings.str_heli, SystemStrings.str_work0, null );
				UnitsManager.insertBrain( helicopter, AIEngine.getBTree( SystemStrings.str_runToWork ) );
				helicopter.getComponent< MeshAnimatorComponent >( MeshAnimatorComponent.TypeId ).getMeshAnimator().setSequence( SystemStrings.str_work0, SequenceSwitchType.Normal );
				return helicopter;
			});

			var workerVar = GameContext.variableManager.getVariable( SystemStrings.str_worker );
			// The level variable named "worker" holds the worker count as a number; it is
			// truncated to int before registration.
			UnitWorkQueue.registerWorkersAmount( SystemStrings.str_worker, (int) workerVar.getValue() );
			// Over each base of the workers, their heads show how many wait in it, as they leave and come back.
			foreach ( var workerBase in UnitWorkQueue.getWorkerBases( SystemStrings.str_worker ) ?? new List<WorkerBaseFeature>() )
			{
				// The icon strip sits above the base at the top of its frame bounds, offset by -1
				// on z. The count passed and the later updates are per role, so with several
				// worker bases each strip shows the same number.
				var baseView = workerBase.myWorkerBaseEntity.getComponent< TransformDataComponent2 >( TransformDataComponent2.TypeId ).getBaseObject();
				var workerIcons = WorkerIconsTooltip.create();
				workerIcons.transform.position = baseView.transform.position + new Vector3( 0, baseView.calculateFrameAABB().max.y, -1 );
				workerIcons.setIconsCount( UnitWorkQueue.getWorkersAtBaseCount( SystemStrings.str_worker ) );
				listenEvents<WorkersAmountAtBaseChangedEvent>( evt => { if ( evt.myRole == SystemStrings.str_worker ) workerIcons.setIconsCount( evt.myAmount ); } );
			}
			
			// Each booster start or finish is announced as an ActionEvent named "boosterstart:" or
			// "boosterfinish:" plus the booster name, for example "boosterstart:booster.gather".
			// The matching effect handler runs afterwards.
			listenEvents<BoosterEvent>((evt) => 
			{
				if ( evt.isStarted )
				{
					GameContext.eventManager.fireEvent( new ActionEvent( "boosterstart:" + evt.boosterName.String ) );
					onStartBooster( evt.boosterName );
				}
				else
				{
					GameContext.eventManager.fireEvent( new ActionEvent( "boosterfinish:" + evt.boosterName.String ) );
					onFinishBooster( evt.boosterName );
				}
			}) ;

			registerListenersforVehicles();

			CalcVarBase chainsawVar;
			ulong chainsawVarListenerId;

			// From level 10 on, workers cutting the configured chainsaw targets use the work8
			// sequence and the chainsaw sound from the start. On lower levels this happens only
			// once the chainsaw variable turns positive.
			if ( getLevelNum () > 9 )
			{
				setChainsawWorkSequenceDelegate( () =>
				{
					return RescueTeamStrings.str_work8;
				}, () =>
				{
					return RescueTeamStrings.str_chainsaw;
				});
			}
			chainsawVar = GameContext.variableManager.getVariable( RescueTeamStrings.str_chainsaw);
			// A positive chainsaw value switches the targets to the chainsaw sequence and sound;
			// zero or less clears both delegates, restoring the default behaviour.
			chainsawVarListenerId = chainsawVar.addValueListener( ( calcVar, oldValue, newValue) =>
			{
				if ( TypeConvert.asFloat ( newValue ) > 0 )
				{
					setChainsawWorkSequenceDelegate( () =>
					{
						return RescueTeamStrings.str_work8;
					}, () =>
					{
						return RescueTeamStrings.str_chainsaw;
					});
				}
				else
				{
					setChainsawWorkSequenceDelegate( null, null);
				}
			});
			// Removes the value listener and clears the delegates. The delegates live on shared
			// descriptors, so leaving them set would change the next level too.
			addDestroyHandler ( () =>
			{
				chainsawVar.removeValueListener ( chainsawVarListenerId );
				setChainsawWorkSequenceDelegate( null, null);
			});

			var dogcaveResources0 = Str.create( "dogcaveResources0" );
			var dogcaveResources1 = Str.create( "dogcaveResources1" );
			var dogcaveResources2 = Str.create( "dogcaveResources2" );
			// Handles variable-change actions tagged dogcaveResources0/1/2. Index 16 is the tag's
			// trailing digit, so tag "dogcaveResources2" yields role names such as
			// "foodItemDogCave2".
			listenEvents<ChangeVariablesActionEvent>((ChangeVariablesActionEvent evt) =>
			{
				Str sceneTag = evt.action.myCustomVar;
				if( sceneTag == dogcaveResources0 || sceneTag == dogcaveResources1 || sceneTag == dogcaveResources2 )
				{
					char lastChar = sceneTag.String.ElementAt(16);
					
					List<Str> vars = evt.action.myVarNames;
					
					// Every branch requires wood among the action's excepted variables. A matching
					// resource name spawns its item after i × 500 ms, so items at later indices
					// appear later; index 2 waits 1000 ms. After a match the index also advances
					// past the following name.
					for (int i = 0; i < vars.Count; i++)
					{
						if (vars[i] == RescueTeamStrings.str_food && evt.action.isExceptedVarsContains(RescueTeamStrings.str_wood) )
						{
							Str itemRole = Str.create("foodItemDogCave" + lastChar);
							GameContext.gameJobManager.doInMainThread( i * 500, () => new CreateObjectAction ( itemRole, itemRole ).process(null, evt.entity, ActionCallbacks.empty ), "CreateFoodItemJob", false, 0);
							i++;
						}
						else if (vars[i] == RescueTeamStrings.str_fuel && evt.action.isExceptedVarsContains(RescueTeamStrings.str_wood) )
						{
							Str itemRole = Str.create("fuelItemDogCave" + lastChar);
							GameContext.gameJobManager.doInMainThread( i * 500, () => new CreateObjectAction ( itemRole, itemRole ).process(null, evt.entity, ActionCallbacks.empty ), "CreateFuelItemJob", false, 0);
							i++;
						}
						else if (vars[i] == RescueTeamStrings.str_wood && evt.action.isExceptedVarsContains(RescueTeamStrings.str_wood) )
						{
							Str itemRole = Str.create("woodItemDogCave" + lastChar);
							GameContext.gameJobManager.doInMainThread( i * 500, () => new CreateObjectAction ( itemRole, itemRole ).process(null, evt.entity, ActionCallbacks.empty ), "CreateWoodItemJob", false, 0);
							i++;
						}
						else if (vars[i] == RescueTeamStrings.str_bone && evt.action.isExceptedVarsContains(RescueTeamStrings.str_wood) )
						{
							Str itemRole = Str.create("boneItemDogCave" + lastChar);
							GameContext.gameJobManager.doInMainThread( i * 500, () => new CreateObjectAction ( itemRole, itemRole ).process(null, evt.entity, ActionCallbacks.empty ), "CreateBoneItemJob", false, 0);
							i++;
						}
						else if (vars[i] == RescueTeamStrings.str_money && evt.action.isExceptedVarsContains(RescueTeamStrings.str_wood) )
						{
							Str itemRole = Str.create("moneyItemDogCave" + lastChar);
							GameContext.gameJobManager.doInMainThread( i * 500, () => new CreateObjectAction ( itemRole, itemRole ).process(null, evt.entity, ActionCallbacks.empty ), "CreateMoneyItemJob", false, 0);
							i++;
						}
					}
				}
			});

			// Collects level properties whose name contains "booster." and has a value, reading
			// the value as a long enable time. Each pair is inserted before the first entry with a
			// strictly larger time, so equal times keep property order. For example, times 30, 10,
			// 20 end as 10, 20, 30.
			var properties = getProperties();
			for ( var i = 0; i < properties.Count; ++ i )
			{
				var propertyName = properties[ i ].getName();
				var propertyValue = getPropertyValue ( propertyName );
				if ( propertyName.String.Contains ( "booster." ) && propertyValue != null )
				{
					var pair = new BoosterTimePair();
					pair.boosterName = propertyName;
					pair.timeToEnable = (long) propertyValue;
					for ( var j = 0; j <= myBoosterNamesAndTimes.Count; ++j )
					{
						if ( j == myBoosterNamesAndTimes.Count )
						{
							myBoosterNamesAndTimes.Add ( pair );
							break;
						}
						if ( pair.timeToEnable < myBoosterNamesAndTimes [ j ].timeToEnable )
						{
							myBoosterNamesAndTimes.Insert ( j, pair );
							break;
						}
					}
				}
			}

			// Half a second after load the special selector appears over the worker base, fades
			// in, holds, fades out and is then parked. The tween group is built once and restarted
			// on later calls.
			if ( myWorkerBase != null )
			{
				GameContext.gameJobManager.doInMainThread( 500, () =>
				{
					addSpecialSelector ( myWorkerBase );
					if ( mySpecialSelectorTween == null )
					{
						Tween[] tweens = {
							TweenFactory.aniAlpha( mySpecialSelector.rendererHolder, true, 0f, 1f, 1f, EaseKind.easeIn ),
							new DelayTween( 2f, 0f, null, null, true ),
							TweenFactory.aniAlpha( mySpecialSelector.rendererHolder, true, 1f, 0f, 1f, EaseKind.easeOut )
						};
						mySpecialSelectorTween = new TweenGroup( tweens, true );
						mySpecialSelectorTween.addCompletedHandler ( () =>
						{
							removeSpecialSelector();
						});
					}
					mySpecialSelectorTween.start();
					TweenManager.add ( mySpecialSelectorTween );
				},  "workbase blinking", false, 0);
			}

			// Runs as a 0 ms job rather than inline. Each task with one of the listed names gets a
			// state delegate that increments its matching global achievement counter whenever the
			// delegate reports completion. Tasks with other names get no delegate.
			GameContext.jobManager.doInMainThread( 0, () =>
			{
				var tasksCount = getTasksCount();
				for ( var i = 0; i < tasksCount; ++i )
				{
					var task = getTask( i );
					switch ( task.getTaskName() )
					{
						case "healPerson":
							task.addOnChangeStateDelegate ( isTaskComplete =>
							{
								if ( isTaskComplete )
								{
									GameContext.variableManager.getVariable( Str.create( "global.taskHealPersonCompleted.incremented.counter" ) ).inc( 1 );
								}
							});
							break;
						case "killMaroder":
							task.addOnChangeStateDelegate ( isTaskComplete =>
							{
								if ( isTaskComplete )
								{
									GameContext.variableManager.getVariable( Str.create( "global.taskKillMaroderCompleted.incremented.counter" ) ).inc( 1 );
								}
							});
							break;
						case "saveCat":
							task.addOnChangeStateDelegate ( isTaskComplete =>
							{
								if ( isTaskComplete )
								{
									GameContext.variableManager.getVariable( Str.create( "global.taskSaveCatCompleted.incremented.counter" ) ).inc( 1 );
								}
							});
							break;
						case "destroySparklingWires":
							task.addOnChangeStateDelegate ( isTaskComplete =>
							{
								if ( isTaskComplete )
								{
									GameContext.variableManager.getVariable( Str.create( "global.taskDestroySparklingWiresCompleted.incremented.counter" ) ).inc( 1 );
								}
							});
							break;
						case "repairNotificationSystem":
							task.addOnChangeStateDelegate ( isTaskComplete =>
							{
								if ( isTaskComplete )
								{
									GameContext.variableManager.getVariable( Str.create( "global.taskRepairNotificationSystemCompleted.incremented.counter" ) ).inc( 1 );
								}
							});
							break;
						case "destroyBallLightning":
							task.addOnChangeStateDelegate ( isTaskComplete =>
							{
								if ( isTaskComplete )
								{
									GameContext.variableManager.getVariable( Str.create( "global.taskDestroyBallLightningCompleted.incremented.counter" ) ).inc( 1 );
								}
							});
							break;
						case "searchCave":
							task.addOnChangeStateDelegate ( isTaskComplete =>
							{
								if ( isTaskComplete )
								{
									GameContext.variableManager.getVariable( Str.create( "global.taskSearchCaveCompleted.incremented.counter" ) ).inc( 1 );
								}
							});
							break;
						case "killSnake":
							task.addOnChangeStateDelegate ( isTaskComplete =>
							{
								if ( isTaskComplete )
								{
									GameContext.variableManager.getVariable( Str.create( "global.taskKillSnakeCompleted.incremented.counter" ) ).inc( 1 );
								}
							});
							break;
						case "buildLightPole":
							task.addOnChangeStateDelegate ( isTaskComplete =>
							{
								if ( isTaskComplete )
								{
									GameContext.variableManager.getVariable( Str.create( "global.taskBuildLightPoleCompleted.incremented.counter" ) ).inc( 1 );
								}
							});
							break;
						case "savePeople_14":
							task.addOnChangeStateDelegate ( isTaskComplete =>
							{
								if ( isTaskComplete )
								{
									GameContext.variableManager.getVariable( Str.create( "global.taskSavePeople14Completed.incremented.counter" ) ).inc( 1 );
								}
							});
							break;
						case "destroyPlaneParts":
							task.addOnChangeStateDelegate ( isTaskComplete =>
							{
								if ( isTaskComplete )
								{
									GameContext.variableManager.getVariable( Str.create( "global.taskDestroyPlanePartsCompleted.incremented.counter" ) ).inc( 1 );
								}
							});
							break;
						case "destroyDirt":
							task.addOnChangeStateDelegate ( isTaskComplete =>
							{
								if ( isTaskComplete )
								{
									GameContext.variableManager.getVariable( Str.create( "global.taskDestroyDirtCompleted.incremented.counter" ) ).inc( 1 );
								}
							});
							break;
						case "destroyFog":
							task.addOnChangeStateDelegate ( isTaskComplete =>
							{
								if ( isTaskComplete )
								{
									GameContext.variableManager.getVariable( Str.create( "global.taskDestroyFogCompleted.incremented.counter" ) ).inc( 1 );
								}
							});
							break;
						case "airportPeople":
							task.addOnChangeStateDelegate ( isTaskComplete =>
							{
								if ( isTaskComplete )
								{
									GameContext.variableManager.getVariable( Str.create( "global.taskAirportPeopleCompleted.incremented.counter" ) ).inc( 1 );
								}
							});
							break;

						case "killMouse":
							task.addOnChangeStateDelegate ( isTaskComplete =>
							{
								if ( isTaskComplete )
								{
									GameContext.variableManager.getVariable( Str.create( "global.taskKillMouseCompleted.incremented.counter" ) ).inc( 1 );
								}
							});
							break;
					}
				}
			}, "TasksForAchievesJob", false, 0 );

			// Each level-specific achievement hook below is installed only when its achievement
			// exists and is not yet completed. The holder is declared before assignment so the
			// lambda can unlisten itself after the counter fires once.
			if ( getLevelNum() == 11 && AchieveManager.getAchieve( "achieve25" ) != null && !AchieveManager.getAchieve( "achieve25" ).getCompleted() )
			{
				// The target count is taken once at load from the cat and dog first-aid-kit
				// entities. With 3 kits, the third petHeal variable change fires the counter.
				var allSickAnimalsCount = GameContext.entityManager.getEntitiesWithRole( RescueTeamStrings.str_catfirstaidkit ).Count + GameContext.entityManager.getEntitiesWithRole( RescueTeamStrings.str_dogfirstaidkit ).Count;
				if ( allSickAnimalsCount > 0 )
				{
					var curedAnimalsAtLevel11 = 0;
					IListenerHolder listenerHolder = null;
					listenerHolder = listenEvents<ChangeVariablesActionEvent>( evt =>
					{
						var variables = evt.action.getVariables();
						if ( variables != null && variables.Count > 0 && variables[ 0 ].getName() == RescueTeamStrings.str_petHeal )
						{
							++curedAnimalsAtLevel11;
							if ( curedAnimalsAtLevel11 >= allSickAnimalsCount )
							{
								GameContext.variableManager.getVariable( Str.create( "global.allPetsCuredAtLevel11.incremented.counter" ) ).inc( 1 );
								listenerHolder.unlisten();
							}
						}
					});
				}
			}

			if ( getLevelNum() == 18 && AchieveManager.getAchieve( "achieve36" ) != null && !AchieveManager.getAchieve( "achieve36" ).getCompleted() )
			{
				// Unlike level 11, a count of zero is not guarded: with no sandwirls, the first
				// sandwirlDestroyed change already meets the target.
				var allSandwirlsCount = GameContext.entityManager.getEntitiesWithRole( RescueTeamStrings.str_sandwirl ).Count;
				var sandwirlsDestroyedAtLevel18 = 0;
				IListenerHolder listenerHolder = null;
				listenerHolder = listenEvents<ChangeVariablesActionEvent>( evt =>
				{
					var variables = evt.action.getVariables();
					if ( variables != null && variables.Count > 0 && variables[ 0 ].getName() == Str.create( "sandwirlDestroyed" ) )
					{
						++sandwirlsDestroyedAtLevel18;
						if ( sandwirlsDestroyedAtLevel18 >= allSandwirlsCount )
						{
							GameContext.variableManager.getVariable( Str.create( "global.allSandwirlsDestroyedAtLevel18.incremented.counter" ) ).inc( 1 );
							listenerHolder.unlisten();
						}
					}
				});
			}

			if ( getLevelNum() == 20 )
			{
				if ( AchieveManager.getAchieve( "achieve15" ) != null && !AchieveManager.getAchieve( "achieve15" ).getCompleted() )
				{
					IListenerHolder listenerHolder = null;
					listenerHolder = listenEvents<ActionEvent>( evt =>
					{
						if ( evt.ACTION == "AllSpotsUnblocked" )
						{
							GameContext.variableManager.getVariable( Str.create( "global.allSpotsUnblockedAtLevel20.incremented.counter" ) ).inc( 1 );
							listenerHolder.unlisten();
						}
					});
				}
				if ( AchieveManager.getAchieve( "achieve39" ) != null && !AchieveManager.getAchieve( "achieve39" ).getCompleted() )
				{
					IListenerHolder listenerHolder = null;
					listenerHolder = listenEvents<ChangeVariablesActionEvent>( evt =>
					{
						var variables = evt.action.getVariables();
						if ( variables != null && variables.Count > 0 && variables[ 0 ].getName() == Str.create( "installationscentistClosed" ) )
						{
							GameContext.variableManager.getVariable( Str.create( "global.installationscentistClosedAtLevel20.incremented.counter" ) ).inc( 1 );
							listenerHolder.unlisten();
						}
					});
				}
			}

			if ( getLevelNum() == 21 && AchieveManager.getAchieve( "achieve31" ) != null && !AchieveManager.getAchieve( "achieve31" ).getCompleted() )
			{
				var allDogsCount = GameContext.entityManager.getEntitiesWithRole( RescueTeamStrings.str_dog ).Count;
				var dogsSavedAtLevel21 = 0;
				IListenerHolder listenerHolder = null;
				listenerHolder = listenEvents<ChangeVariablesActionEvent>( evt =>
				{
					var variables = evt.action.getVariables();
					// Only pet-saved changes on entities whose localized name key is "%dog%" count
					// toward the number of dog entities present at load.
					if ( variables != null && variables.Count > 0 && variables[ 0 ].getName() == Str.create( "petSaved" ) && EntityUtils.getLocalizedName( evt.entity ) == "%dog%" )
					{
						++dogsSavedAtLevel21;
						if ( dogsSavedAtLevel21 >= allDogsCount )
						{
							GameContext.variableManager.getVariable( Str.create( "global.allDogsSavedAtLevel21.incremented.counter" ) ).inc( 1 );
							listenerHolder.unlisten();
						}
					}
				});
			}

			if ( getLevelNum() == 22 && AchieveManager.getAchieve( "achieve16" ) != null && !AchieveManager.getAchieve( "achieve16" ).getCompleted() )
			{
				IListenerHolder listenerHolder = null;
				listenerHolder = listenEvents<ChangeVariablesActionEvent>( evt =>
				{
					var variables = evt.action.getVariables();
					if ( variables != null && variables.Count > 0 && variables[ 0 ].getName() == Str.create( "houseRepaired" ) )
					{
						GameContext.variableManager.getVariable( Str.create( "global.houseRepairedAtLevel22.incremented.counter" ) ).inc( 1 );
						listenerHolder.unlisten();
					}
				});
			}

			if ( getLevelNum() == 36 && AchieveManager.getAchieve( "achieve20" ) != null && !AchieveManager.getAchieve( "achieve20" ).getCompleted() )
			{
				IListenerHolder listenerHolder = null;
				listenerHolder = listenEvents<TriggerCompletedEvent>( evt =>
				{
					if ( evt.TRIGGER_ACTION == "levelCompleted" )
					{
						GameContext.variableManager.getVariable( Str.create( "global.level36Completed.incremented.counter" ) ).inc( 1 );
						listenerHolder.unlisten();
					}
				});
			}

			if ( getLevelNum() == 45 && AchieveManager.getAchieve( "achieve18" ) != null && !AchieveManager.getAchieve( "achieve18" ).getCompleted() )
			{
				IListenerHolder listenerHolder = null;
				listenerHolder = listenEvents<ChangeVariablesActionEvent>( evt =>
				{
					var variables = evt.action.getVariables();
					if ( variables != null && variables.Count > 0 && variables[ 0 ].getName() == Str.create( "personBoated" ) )
					{
						GameContext.variableManager.getVariable( Str.create( "global.personBoatedAtLevel45.incremented.counter" ) ).inc( 1 );
						listenerHolder.unlisten();
					}
				});
			}

			// Not tied to a level. It counts the first finished work on a building place that
			// carries a demolished building or sawmill label.
			if ( AchieveManager.getAchieve( "achieve1" ) != null && !AchieveManager.getAchieve( "achieve1" ).getCompleted() )
			{
				IListenerHolder listenerHolder = null;
				listenerHolder = listenEvents<UnitFinishWorkEvent>( evt =>
				{
					var entity = (object) evt.entity as GameEntity;
					if ( entity != null && EntityUtils.getRole( entity ) == RescueTeamStrings.str_buildingplace )
					{
						if ( EntityRegistry.hasLabel( entity, Str.create( "building:demolished" ) ) || EntityRegistry.hasLabel( entity, Str.create( "sawmill:demolished" ) ) )
						{
							GameContext.variableManager.getVariable( Str.create( "global.buildingCreatedAtAnotherBuildingPlace.incremented.counter" ) ).inc( 1 );
							listenerHolder.unlisten();
						}
					}
				});
			}

			listenEvents<CantDoActionsEvent>( evt =>
			{
				GameContext.soundManager.playSound( "path_blocked", false, 8, false );
			});

			// Every trigger recounts the completed tasks from scratch. The completion sound plays
			// only when the count rose since the previous trigger, so two tasks finishing under
			// one trigger play one sound.
			listenEvents<TriggerEvent>( evt => 
			{
				currentCountCompletedTasks = 0;
				for( var i = 0; i < getTasksCount(); ++i )
				{
					if( getTask(i).isComplete() )
						++currentCountCompletedTasks;													
				}

				if( currentCountCompletedTasks > previousCountCompletedTasks )
				{
					GameContext.soundManager.playSound( "task_completed", false, 8, false );
				}

				previousCountCompletedTasks = currentCountCompletedTasks;
			});
			
			// Only boosters listed in the level properties (button index above 0) play the
			// activation sound when they start.
			listenEvents<BoosterEvent>( evt =>
			{
				if( evt.isStarted && getBoosterButtonIndex( evt.boosterName ) > 0 )
				{
					GameContext.soundManager.playSound( "craft_activated", false, 8, false );
				}
			});

			listenEvents<BoosterAvailableEvent>( evt =>
			{
				GameContext.soundManager.playSound( "craft_activated", false, 8, false );
			});

			listenEvents<CheckMarkEvent>( evt =>
			{
				if ( evt.isAdded )
				{
					GameContext.soundManager.playSound( "queue_add", false, 8, false );
				}
				if ( evt.isCanceled )
				{
					GameContext.soundManager.playSound( "queue_remove", false, 8, false );
				}
			});

			listenEvents<HouseBuildReadyEvent>( evt =>
			{
				GameContext.soundManager.playSound( "building_ready", false, 8, false );
			});

			myPersonsWaitingLiftCounter = 0;
			
			// The first lift purchase while the counter is 0 sets it to 1 and disables clicks on
			// every still-valid lift target, so nobody else can call the lift while it is busy.
			listenEvents<DoActionsEvent>( evt =>
			{
				if( evt.feature.getName() == SystemStrings.str_buyObject )
				{
					if( EntityUtils.getRole( evt.entity ) == str_manLogicForLiftAvailable )
					{
						if ( myPersonsWaitingLiftCounter == 0 )
						{
							++myPersonsWaitingLiftCounter;
							if( myLiftTargets == null )
							{
								var targetsList = GameContext.entityManager.getEntitiesWithRole(str_manLogicForLiftAvailable );
								myLiftTargets = new GameEntity[targetsList.Count];
								for( var i = 0; i < targetsList.Count; ++i )
								{
									myLiftTargets[ i ] = targetsList[ i ];
								}
							}
							for( var i = 0; i < myLiftTargets.Length; ++i )
							{
								if ( EntityUtils.isEntityValid( myLiftTargets [ i ] ) )	
								{
									EntityUtils.disableClickActions( myLiftTargets[ i ] );
								}
							}
						}	
					}
				}
			});
			
			// A positive liftArrivedHome value frees the lift again: the counter returns to 0 and
			// clicks are re-enabled on still-valid targets. The listener id is kept so the destroy
			// handler can remove it.
			var listenerId = GameContext.variableManager.getVariable( str_liftArrivedHome).addValueListener( ( value, oldValue, newValue) =>
			{
				if ( TypeConvert.asInt ( newValue ) > 0 )
				{
					myPersonsWaitingLiftCounter = 0;
					if( myLiftTargets != null )
					{
						for( var i = 0; i < myLiftTargets.Length; ++i )
						{
							if ( EntityUtils.isEntityValid( myLiftTargets [ i ] ) )
							{
								EntityUtils.enableClickActions( myLiftTargets[ i ] );
							}
						}
					}
				}
			});
			
			addDestroyHandler ( () => 
			{
				GameContext.variableManager.getVariable( str_liftArrivedHome).removeValueListener( listenerId );
			});
			
			// Plays a role-specific departure sound when a unit is relocated by the med-evac
			// plane. Roles not listed play nothing.
			listenEvents<BoeingMedEvacRelocation>( evt =>
			{
				var role = evt.role.String;
				switch( role )
				{
					case "worker":
						GameContext.soundManager.playSound ( "worker_out", false, 2 );
						break;
					case "fireman":
						GameContext.soundManager.playSound ( "firefighter_out0", false, 3 );
						break;
					case "policeman":
						GameContext.soundManager.playSound ( "cop_out", false, 3 );
						break;
					case "medic":
						GameContext.soundManager.playSound ( "medic_out", false, 3 );
						break;
					case "gooddog":
						GameContext.soundManager.playSound ( "dog_happily_barking", false, 1 );
						break;
					case "cranemachine":
						GameContext.soundManager.playSound ( "construction_crane_apart", false, 0 );
						break;
					case "bulldozer":
						GameContext.soundManager.playSound ( "machine", false, 0 );
						break;
					case "boat":
						GameContext.soundManager.playSound ( "boat_start", false, 0 );
						break;
				}
			});
			
			listenEvents<WorkerParkedEvent>( evt => 
			{
				switch ( evt.myWorkerRole.String )
				{
					case "boat":
						GameContext.soundManager.playSound ( "boat_stop", false, 0 );
						break;
					case "worker":
						GameContext.soundManager.playSound ( "worker_in", false, 2 );
						break;
					case "fireman":
						GameContext.soundManager.playSound ( "worker_in", false, 3 );
						break;
					case "policeman":
						GameContext.soundManager.playSound ( "worker_in", false, 3 );
						break;
					case "medic":
						GameContext.soundManager.playSound ( "worker_in", false, 3 );
						break;
					case "gooddog":
						GameContext.soundManager.playSound ( "worker_in", false, 1 );
						break;
				}
			});

			// Sandfog, sandwirl and barrier26 share the same stop variable with a special count of
			// 1. The tornado sound of each stops as soon as that variable reaches 1, however many
			// of those objects exist.
			addSoundOnLvl( snake, snakeVar, "snake", 0 );
			addSoundOnLvl( maroder, maroderVar, "maroder", 0 );
			addSoundOnLvl( sandfog, sandfogVar, "tornado", 1 );
			addSoundOnLvl( sandwirl, sandfogVar, "tornado", 1 );
			addSoundOnLvl( barrier26, sandfogVar, "tornado", 1 );
			addSoundOnLvl( lightingrod, lightingrodVar, "lighting", 0 );
		}

		/// <summary>
		/// Only when entities with the role exist, it schedules the sound 25000 ms ahead. It stops
		/// that job once the variable reaches the stop count: specialCount when above 0, otherwise
		/// the number of role entities at load. With 3 snakes and specialCount 0, snakeKill must
		/// reach 3.
		/// </summary>
		private void addSoundOnLvl( Str role, Str calcVarName, string soundName = null, int specialCount = 0 )
		{
			var entities = GameContext.entityManager.getEntitiesWithRole( role );
			if ( entities.Count > 0 )
			{
				ScheduledJob soundJob = GameContext.gameJobManager.doInMainThread( 25000, () =>
				{
					GameContext.soundManager.playSound ( soundName, false, 0 );
				}, "soundOnLvl", true, 0 );
				var calcVarBase = GameContext.variableManager.getVariable( calcVarName );
				var objectsCount = specialCount > 0 ? specialCount : entities.Count;
				var calcVarBaseListenerId = calcVarBase.addValueListener(( calcVar, oldValue, newValue) =>
				{
					if ( TypeConvert.asInt ( newValue ) >= objectsCount )
					{
						GameContext.gameJobManager.stop( soundJob );
					}
				});
				// The value listener is removed on destroy; the sound job itself is stopped only
				// by the threshold.
				addDestroyHandler ( () =>
				{
					calcVarBase.removeValueListener( calcVarBaseListenerId );
				});
			}
		}

		private void registerListenersforVehicles()
		{
			// A helicopter that becomes free while its landing tween is still running is marked
			// busy again, so the work queue waits until it has touched down.
			listenEvents<WorkerFreeEvent>(( evt ) =>
			{
				if ( evt.ROLE == RescueTeamStrings.str_helicopter )
				{
					var landingTween = EntityUtils.getTweenFromTweenComponent( evt.myWorker, str_landingTween );
					if ( landingTween != null && TweenManager.isActive( landingTween ) )
					{
						UnitWorkQueue.busyWorker( evt.ROLE, evt.myWorker );
					}
				}
			});
			
			listenEvents<FinishWorkOnItemEvent>((evt) => 
			{
				// When a transport finishes work on a luggage item, the item is hidden and stored
				// on the carrier's blackboard under "luggage". dropLuggage reads it back at the
				// destination.
				if ( evt.myWorker.getComponent< EntityRegistry >( EntityRegistry.TypeId ).roles.Contains( RescueTeamStrings.str_transport ) &&
					evt.myEntity.getComponent< EntityRegistry >( EntityRegistry.TypeId ).roles.Contains( RescueTeamStrings.str_luggage ) )
				{
					EntityUtils.showEntity( false, evt.myEntity );
					EntityUtils.setBlackboardValue(evt.myWorker, RescueTeamStrings.str_luggage, evt.myEntity);
				}
				
				// A helicopter lifts off right after finishing work. The speed provider passed in
				// is the one active now, before helicopterTakeOff replaces it with zero, so
				// movement resumes at normal speed after takeoff.
				if( EntityUtils.getRole( evt.myWorker ).String.Contains( "helicopter" ) )
				{
					SpeedProvider speedDel = evt.myWorker.getComponent< MoveSpeedComponent >( MoveSpeedComponent.TypeId ).speedProvider;
					helicopterTakeOff( evt.myWorker, speedDel );
				}
			});
			
			listenEvents<SendCharacterActionEvent>(( evt ) =>
			{
				var entity = evt.myEntity as GameEntity;
				if ( entity != null )
				{
					var role = EntityUtils.getRole ( entity );
					// The off-screen helicopter starts airborne. On the next job its shadow is
					// pushed down by the flight altitude to sit on the ground below.
					if ( role == RescueTeamStrings.str_helicopterOutOfScreen )
					{
						GameContext.jobManager.doInMainThread( 0, () =>
						{
							BaseObject shadow = entity.getComponent< MeshAnimatorComponent >( MeshAnimatorComponent.TypeId ).getMeshAnimator().getShadow();
							if ( shadow != null )
							{
								Vector3 shadowPos = shadow.transform.localPosition;
								shadow.transform.localPosition = new Vector3( shadowPos.x, shadowPos.y - GameConfig.HelicopterAltitude(), shadowPos.z );
							}
						}, "SetShadowPositionJob", false, 0 );
					}
					
					if( role.String.Contains( "helicopter" ) )
					{
						// Raises the final path point to flight altitude. When the path finishes,
						// the helicopter descends onto the target's owner dot.
						PathFollowerComponent paths = entity.getComponent< PathFollowerComponent >( PathFollowerComponent.TypeId );
						helicopterSetTargetPositionAltitudeAndDistance( paths );
						paths.onPathComplete = () =>
						{
							SpeedProvider speedDel = entity.getComponent< MoveSpeedComponent >( MoveSpeedComponent.TypeId ).speedProvider;
							helicopterLanding( entity, speedDel, evt.myTarget, SystemStrings.str_owner );
						};
					}
				}
			});
			
			listenEvents<SendCharacterToBaseEvent>(( evt ) =>
			{
				if( EntityUtils.getRole( ( GameEntity ) evt.myEntity ).String.Contains( "helicopter" ) )
				{
					PathFollowerComponent paths = evt.myEntity.getComponent< PathFollowerComponent >( PathFollowerComponent.TypeId );
					
					// The last path point is replaced by the target's owner dot before being
					// raised, so the descent ends exactly on that dot. An empty path is left as
					// is.
					int index = paths.myPath.Count;
					if(index > 0)
						paths.myPath[ index - 1 ] = BlockerComponent.getDot( evt.myTarget, SystemStrings.str_owner );
						
					helicopterSetTargetPositionAltitudeAndDistance( paths );
					paths.onPathComplete = () =>
					{
						MeshAnimatorComponent mec = evt.myEntity.getComponent< MeshAnimatorComponent >( MeshAnimatorComponent.TypeId );
						MeshAnimator ma = mec.getMeshAnimator();
						// The rotor animation switches to work1 and its frame rate falls linearly
						// from the current value to 4 over the engine-stop time. Once landed,
						// work0 resumes and any carried luggage is dropped.
						GameContext.jobManager.doInMainThread( 0, () =>
						{
							ma.setSequence( SystemStrings.str_work1, SequenceSwitchType.Normal );
							TweenManager.add( new NumberTween( GameConfig.HelicopterStopEngineTime(), ma.getCurrentSequenceFPS(), 4f, EasingFunctions.linear, ( value ) => {
								int valueInt = TypeConvert.asInt( value );ma.setCurrentSequenceFPS( valueInt );
							}, true ) );
						}, "SetHelicopterAnimationJob", false, 0 );
						SpeedProvider speedDel = evt.myEntity.getComponent< MoveSpeedComponent >( MoveSpeedComponent.TypeId ).speedProvider;
						helicopterLanding( evt.myEntity, speedDel, evt.myTarget, SystemStrings.str_owner, 0, () =>
						{
							ma.setSequence( SystemStrings.str_work0, SequenceSwitchType.Normal );
							dropLuggage( evt );
						});
					};
				}
				else if( evt.myEntity.getComponent< EntityRegistry >( EntityRegistry.TypeId ).roles.Contains( RescueTeamStrings.str_transport ) )
				{
					// Non-helicopter transports drop their luggage as soon as their path
					// completes, without a landing animation.
					evt.myEntity.getComponent< PathFollowerComponent >( PathFollowerComponent.TypeId ).onPathComplete = () => 
					{
						dropLuggage( evt );
					};
				}
			});
			
			// Helicopters always return to a helipad. The worker base entity is swapped for the
			// helipad with the shortest path from the helicopter, if any helipad exists.
			listenEvents<WorkerBaseFeatureEvent>(( evt ) =>
			{
				if( EntityUtils.getRole( evt.myWorker ).String.Contains( "helicopter" ) )
				{
					var listHelipads = GameContext.entityManager.getEntitiesWithRole( RescueTeamStrings.str_helipad1);
					if(listHelipads.Count > 0)
					{
						var chosenHelipad = SendCharacter.getEntityWithShortestPath( evt.myWorker, listHelipads );
						evt.myWorkerBaseFeature.myWorkerBaseEntity = chosenHelipad;
					}
				}
			});
			
			listenEvents<WorkerRunningToEntity>(( evt ) =>
			{
				if( evt.myActorRole.String.StartsWith( "helicopter" ) )
				{
					var speedOriginalDelegate = evt.myWorker.getComponent< MoveSpeedComponent >( MoveSpeedComponent.TypeId ).speedProvider;
					var meshAnimatorComponent = evt.myWorker.getComponent< MeshAnimatorComponent >( MeshAnimatorComponent.TypeId );
					// The rotor frame rate ramps from 0 to 30 over the engine-start time while the
					// helicopter climbs. The path end is raised and shifted by the landing
					// distance, so the helicopter sets down beside its target, after which the
					// target is hidden.
					TweenManager.add( new NumberTween( GameConfig.HelicopterRunEngineTime(), 0f, 30f, EasingFunctions.linear, ( value ) => {
						int valueInt = TypeConvert.asInt( value ); meshAnimatorComponent.getMeshAnimator().setCurrentSequenceFPS( valueInt );
					}, true ));
					var paths = evt.myWorker.getComponent< PathFollowerComponent >( PathFollowerComponent.TypeId );
					helicopterSetTargetPositionAltitudeAndDistance( paths, GameConfig.HelicopterLandingDistance() );
					helicopterTakeOff( evt.myWorker, speedOriginalDelegate );
					paths.onPathComplete = () =>
					{
						helicopterLanding( evt.myWorker, speedOriginalDelegate, evt.myTarget, null, GameConfig.HelicopterLandingDistance(), () =>
						{
							EntityUtils.showEntity( false, evt.myTarget );
						});
					};
				}
			});	
		}
		
		/// <summary>
		/// Takes the luggage stored on the carrier's blackboard and places it at the destination's
		/// spawn_character dot when a destination is given. It marks the luggage as able to go home
		/// and clears the carrier's entry. The luggage is shown and a spot-unblocked event fired on
		/// the next main-thread job. Without stored luggage nothing happens.
		/// </summary>
		public void dropLuggage( SendCharacterToBaseEvent evt )
		{
			var luggage = (GameEntity) EntityUtils.getObjectFromBlackboard( evt.myEntity, RescueTeamStrings.str_luggage );
			if( luggage != null )
			{
				if( evt.myTarget != null )
				{
					UnitsManager.placeEntityAtDot(luggage, SystemStrings.str_spawn_character, evt.myTarget, false, 0, 0, 0);
				}
				
				EntityUtils.setBlackboardValue(luggage, RescueTeamStrings.str_canGoHome, "yes");	
				GameObjectDescriptorManager.bindFeature(luggage, RescueTeamStrings.str_canGoHome, true);
				EntityUtils.removeBlackboardEntry( evt.myEntity, RescueTeamStrings.str_luggage );
				GameContext.jobManager.doInMainThread( 0, () =>
				{
					EntityUtils.showEntity( true, luggage );
					GameContext.eventManager.fireEvent( SpotNode.mySpotUnblocked );
				}, "ShowHelicopterLuggageJob", false, 0 );
			}
		}

		/// <summary>
		/// Sets or clears, for every worker actor of each configured chainsaw target, the sequence
		/// delegate and the feature's sound delegate. The role list is split on ';', so
		/// "tree;stump" updates two descriptors. Roles without a descriptor, without an actorWork
		/// feature or without worker actors are skipped; passing nulls clears the delegates.
		/// </summary>
		private void setChainsawWorkSequenceDelegate( StrProvider sequenceDelegate, StrProvider soundPathDelegate )
		{
			var descriptorsRoles = GameConfig.ChainsawTargetRoles().split( ';' );
			foreach ( var descriptorRole in descriptorsRoles )
			{
				var descriptor = GameContext.entityManager.getDescriptor( descriptorRole );
				if ( descriptor != null )
				{
					var actorWork = (ActorWorkFeature) descriptor.getFeature ( SystemStrings.str_actorWork );
					if ( actorWork != null )
					{
						var actorsData = actorWork.getActorsData ();
						if ( actorsData.ContainsKey ( SystemStrings.str_worker ) )
						{
							var actorData = actorsData [ SystemStrings.str_worker ];
							if ( actorData != null )
							{
								for ( var i = 0; i < actorData.Count; ++i )
								{
									actorData [ i ].myActorSequenceDelegate = sequenceDelegate;
									actorWork.mySoundPathDelegate = soundPathDelegate;
								}
							}
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Freezes horizontal movement by making the speed provider return 0, then tweens the
		/// height from 0 to the flight altitude. Duration is the takeoff time divided by the
		/// helicopter run multiplier, so a 2 s takeoff with multiplier 2 takes 1 s. The shadow
		/// moves down by the same amount so it stays on the ground. Completion restores the given
		/// speed provider.
		/// </summary>
		private void helicopterTakeOff( Entity helicopter, SpeedProvider speedDelegateOnFinish )
		{
			MeshAnimatorComponent logicComponent = helicopter.getComponent< MeshAnimatorComponent >( MeshAnimatorComponent.TypeId );
			BaseObject shadow = logicComponent.getMeshAnimator().getShadow();
			Vector3 shadowOriginalPosition = shadow != null ? shadow.transform.localPosition : new Vector3();
			
			MoveSpeedComponent speedComponent = helicopter.getComponent< MoveSpeedComponent >( MoveSpeedComponent.TypeId );
			speedComponent.speedProvider = () => 0f;
			TransformDataComponent2 transformDataComponent = helicopter.getComponent< TransformDataComponent2 >( TransformDataComponent2.TypeId );
			
			float y0 = transformDataComponent.y;
			
			Tween tween = new NumberTween( GameConfig.HelicopterTakeOffTime() / myHelicopterRunSpeedCoeff, 0f, GameConfig.HelicopterAltitude(), EasingFunctions.linear, ( value ) => 
			{
				float valueFloat = (float) value;
				
				transformDataComponent.y = y0 + valueFloat;
				if ( shadow != null )
				{
					shadow.transform.localPosition = new Vector3( shadowOriginalPosition.x, shadowOriginalPosition.y - valueFloat, shadowOriginalPosition.z );
				}
			}, true );
			TweenManager.add( tween );
			tween.addCompletedHandler( () =>
			{
				speedComponent.speedProvider = speedDelegateOnFinish;
			});
			GameContext.soundManager.playSound ( "heli_start", false, 0, false );
		}
		
		/// <summary>
		/// Freezes movement and interpolates x and y linearly from the current position to the
		/// target dot, with x shifted by landingDistance. Starting at x 10 with target x 20 and
		/// distance 2, halfway gives 16 and the end 22. The shadow rises back by the altitude. The
		/// tween is stored as "landingTween" for the WorkerFreeEvent check. Completion restores
		/// speed first, then runs the callback.
		/// </summary>
		private void helicopterLanding( Entity helicopter, SpeedProvider speedDelegateOnFinish, Entity target, Str dotName = null, float landingDistance = 0, ActionCallback complete = null )
		{
			MeshAnimatorComponent logicComponent = helicopter.getComponent< MeshAnimatorComponent >( MeshAnimatorComponent.TypeId );
			BaseObject shadow = logicComponent.getMeshAnimator().getShadow();
			Vector3 shadowOriginalPosition = shadow != null ? shadow.transform.localPosition : new Vector3();
			TransformDataComponent2 transformDataComponent = helicopter.getComponent< TransformDataComponent2 >( TransformDataComponent2.TypeId );
			MoveSpeedComponent speedComponent = helicopter.getComponent< MoveSpeedComponent >( MoveSpeedComponent.TypeId );
			speedComponent.speedProvider = () => 0f;
			
			float x0 = transformDataComponent.x;
			float y0 = transformDataComponent.y;
			Vector3 targetPos = BlockerComponent.getDot( target, dotName );
			
			Tween tween = new NumberTween( GameConfig.HelicopterLandingTime() / myHelicopterRunSpeedCoeff, 0f, 1f, EasingFunctions.linear, ( value ) => 
			{
				float valueFloat = ( float ) value;
				
				transformDataComponent.x = x0 + valueFloat * ( targetPos.x - x0 + landingDistance );
				transformDataComponent.y = y0 + valueFloat * ( targetPos.y - y0 );
				if ( shadow != null )
				{
					shadow.transform.localPosition = new Vector3( shadowOriginalPosition.x, shadowOriginalPosition.y + valueFloat * GameConfig.HelicopterAltitude(), shadowOriginalPosition.z );
				}
			}, true );
			TweenManager.add( tween );
			tween.addCompletedHandler( () =>
			{
				speedComponent.speedProvider = speedDelegateOnFinish;
				if ( complete != null )
				{
					complete();
				}
			});
			EntityUtils.addTweenToTweenComponent( helicopter, str_landingTween, tween, false );
			GameContext.soundManager.playSound ( "heli_stop", false, 0, false );
		}
		
		/// <summary>
		/// Rewrites only the last path point: x shifted by offsetX, y raised by the flight
		/// altitude, z forced to the given value. With altitude 3, point (5, 2, 0) becomes (5, 5,
		/// -99.5). An empty path is left untouched.
		/// </summary>
		private void helicopterSetTargetPositionAltitudeAndDistance( PathFollowerComponent pathFollowerComponent, float offsetX = 0, float z = -99.5f )
		{
			int index = pathFollowerComponent.myPath.Count;
			if(index > 0)
			{
				Vector3 targetPos = pathFollowerComponent.myPath[ index - 1 ];
				pathFollowerComponent.myPath[ index - 1 ] = new Vector3( targetPos.x + offsetX, targetPos.y + GameConfig.HelicopterAltitude(), z );
			}
		}

		/// <summary>
		/// Ends the start-dialog phase by releasing the pause listener, stopping the start job and
		/// closing the tutorial fog. The start window is shown only if the dialog actually reached
		/// its end.
		/// </summary>
		private void onStartDialogCompleted()
		{
			if ( myPauseWindowListener != null )
			{
				myPauseWindowListener.unlisten();
			}
			
			GameContext.jobManager.stop( myStartDialogJob );
			myStartDialogJob = null;
			TutorialManager.closeFogScreen();
			if( myStartDialog != null && myStartDialog.myIsFinished )
			{
				showLevelStartWindow();
			}
		}

		/// <summary>
		/// Called when the level start window hides; it removes the fog added when the window
		/// opened. The caption and its pulsing tween are built once and kept in static fields.
		/// </summary>
		private void showStartLevelText()
		{
			removeFog();
			if ( myStartLevelText == null )
			{
				myStartLevelText = createObject< TextObjectTMP >( null, true );
				myStartLevelText.name = "ClickToStartText";
				TransformUtils.setAnchor( myStartLevelText.getRectTransform(), 1f );
				myStartLevelText.setAlignment( "Center" );
				myStartLevelText.setFontStyle( Str.create( "ArialBoldWhite38_OutlineDarkRed" ) );
				myStartLevelText.setText( "%click_to_continue%", "" );
				GameContext.moveToPersistentRoot( myStartLevelText );
				myStartLevelText.transform.localPosition = new Vector3( 0, -3.14f, 310 );
				myStartLevelText.addDestroyHandler ( () =>
				{
					if ( myStartLevelTextTween != null )
					{
						myStartLevelTextTween.destroy ( false );
					}
				});
				var background = createObject< MeshAnimatorObject >( null, true );
				background.setMesh( Str.create( "messagebg2" ) );
				background.name = "StartLevelTextBackground";
				myStartLevelText.addChild( background, new Vector3(), false );
				background.transform.localPosition = new Vector3( 0, 0, 0.01f );
				// Scales the background so its width is the text width plus 0.5. Text width 5.5
				// over a background width of 3 gives a uniform scale of 2.
				var scaleFactor = ( myStartLevelText.getTextWidth() + 0.5f ) / background.getBoundsSize().x;
				background.transform.localScale = new Vector3( scaleFactor, scaleFactor, 1 );
			}
			if ( myStartLevelTextTween == null )
			{
				myStartLevelTextTween = TweenFactory.aniAlpha( myStartLevelText.transform, false, 1.0f, 1.2f, 1.0f );
			}
			// The caption and pulse are shown only while the boot manager waits for a first click,
			// which also clears the gameplay-started flag.
			if( ((RescueTeamBootManager)GameContext.getGame()).myWaitForFirstClick )
			{
				myStartLevelText.setActive ( true );
				TweenManager.add ( myStartLevelTextTween );
				myStartGameplay = false;
			}
			if ( myGameplayPauseEventListenerHolder == null )
			{
				// Registered once. The first popup toggle after this, while the game is not paused
				// and gameplay not yet started, hides the caption, stops its pulse, sets the flag
				// and fires "gameplay:started".
				myGameplayPauseEventListenerHolder = GameContext.eventManager.registerListener<PopupToggleEvent>( evt => 
				{
					if ( !AppBootstrap.isGamePaused() && !myStartGameplay )
					{
						myStartLevelText.setActive ( false );
						TweenManager.stop ( myStartLevelTextTween );
						myStartGameplay = true;
						GameContext.eventManager.fireEvent( new ActionEvent( "gameplay:started", null ) );
					}
				});
			}
		}
		
		/// <summary>
		/// The window is created once, moved to the persistent root and hidden. Its before-hide
		/// delegate lifts the scene darkening, and its show tween is built once. Every call
		/// attaches showStartLevelText as the hide delegate, adds the fog and plays the show tween.
		/// </summary>
		private void showLevelStartWindow()
		{
			if ( myLevelStartWindow == null )
			{
				myLevelStartWindow = GameContext.windowManager.openWindow< LevelStartWindow >( str_DataWindows_LevelStartWindow, WindowType.System, null, false );
				GameContext.moveToPersistentRoot( myLevelStartWindow );
				myLevelStartWindow.hideNow();
				myLevelStartWindow.addOnBeforeHideDelegate( () => 
				{
					removeDarkenAllObjects.execute( null, Time.deltaTime );
				});
				myLevelStartWindowTween = TweenFactory.aniShow( myLevelStartWindow );
			}
			myLevelStartWindow.addOnHideDelegate( showStartLevelText );
			myLevelStartWindow.initialize();
			addFog();
			myLevelStartWindow.showNow();
			GameContext.soundManager.playSound ( "start_playing", false, 8, false );

			LogicHelper.removeDarkenFromWindow(myLevelStartWindow);
			myLevelStartWindowTween.start();
			TweenManager.add ( myLevelStartWindowTween );
		}
		
		/// <summary>
		/// Stops any running blink, creates the selector on first use, and completes its animation
		/// finalizer. It then reparents the selector under the grid layer at the target's x and y,
		/// with z plus 0.1, and makes it visible with forced rendering.
		/// </summary>
		public void addSpecialSelector( Entity targetEntity )
		{
			TweenManager.stop( mySpecialSelectorTween );
			if ( mySpecialSelector == null )
			{
				mySpecialSelector = (MeshAnimator) AnimatorRegistry.createFromResource( str_effectsphere1rotate, true, false );
				mySpecialSelector.setSequence( SystemStrings.str_idle0, SequenceSwitchType.Normal );
				mySpecialSelector.transform.localScale = new Vector3( 1.1f, 0.55f, 1f );	
	
				mySpecialSelector.addDestroyHandler ( () =>
				{
					if ( mySpecialSelectorTween != null )
					{
						mySpecialSelectorTween.destroy ( false );
					}
				});
			}
			
			AnimationFinalizer finalizerComponent = mySpecialSelector.getEntity().getComponent< AnimationFinalizer >( AnimationFinalizer.TypeId );
			finalizerComponent.Complete();
			
			getGridLayer().addChild( mySpecialSelector, new Vector3(), false );
			TransformDataComponent2 coordComponent = targetEntity.getComponent< TransformDataComponent2 >( TransformDataComponent2.TypeId );
			mySpecialSelector.transform.localPosition = new Vector3( coordComponent.x, coordComponent.y, coordComponent.z + 0.1f );
			mySpecialSelector.rendererHolder.setAlpha( 1 );
			mySpecialSelector.rendererHolder.updateShader();
			mySpecialSelector.setActive( true );
			mySpecialSelector.getEntity().getComponent< RendererComponent >( RendererComponent.TypeId ).forceRender = true;
			finalizerComponent.isRunnable = true;
		}
		
		/// <summary>
		/// Parks the selector under the persistent root with rendering and finalizer disabled, so
		/// addSpecialSelector can reuse it later without creating it again.
		/// </summary>
		public void removeSpecialSelector()
		{
			TweenManager.stop( mySpecialSelectorTween );
			if ( mySpecialSelector != null )
			{	
				GameContext.moveToPersistentRoot( mySpecialSelector );
				mySpecialSelector.getEntity().getComponent< RendererComponent >( RendererComponent.TypeId ).forceRender = false;
				mySpecialSelector.getEntity().getComponent< AnimationFinalizer >( AnimationFinalizer.TypeId ).isRunnable = false;
				mySpecialSelector.setActive( false );
			}
		}
		
		/// <summary>
		/// When the hint checkbox preference is on (the default), the tutorial runs normally.
		/// Otherwise this script is retyped so it escapes the tutorial-type disable that follows.
		/// It jumps to just before its end-tutorial commands, or ends when it has none or is
		/// already past them. When it completes, its type is restored and IsTutorialActive is set
		/// to 0.
		/// </summary>
		private void afterTutorialCommandExecuteHolder( Manuscript manuscript, IManuscriptExpression manuscriptExpression )
		{
			if ( GameContext.Preferences.getBool ( "CURRENT_HINT_CHECKBOX_STATE", true ) )
				return;
			manuscript.setType( str_tutorial_ );
			ManuscriptEngine.enableScriptsForType( SystemStrings.str_tutorial, false );
			var tutorialEndIndex = manuscript.getLibraryEndTutorialCommandFirstIndex ();
			if ( tutorialEndIndex >= 0 && manuscript.getCurrentCommand () < tutorialEndIndex )
			{
				manuscript.setCurrentCommand ( tutorialEndIndex - 1 );
			}
			else
			{
				manuscript.endOfScript();	
			}
			manuscript.addCompletedListener ( () =>
			{
				manuscript.setType( SystemStrings.str_tutorial );
				GameContext.variableManager.getVariable( SystemStrings.str_IsTutorialActive).setValue ( 0 );
			});
		}
		
		/// <summary>
		/// Applies the effect of a started booster, then schedules its end. Only boosters present
		/// in the level property list get an end job, and only those with a positive duration. At
		/// present only booster.gather has one.
		/// </summary>
		private void onStartBooster( Str boosterName )
		{
			switch( boosterName.String )
			{
				case "booster.worker.add":
					UnitWorkQueue.registerWorkersAmount( SystemStrings.str_worker, GameConfig.BoosterWorkerAdd() );
					GameContext.eventManager.fireEvent( new WorkersAmountAtBaseChangedEvent( SystemStrings.str_worker, UnitWorkQueue.getWorkersAtBaseCount( SystemStrings.str_worker ) ) );
					break;
				case "booster.worker.speed":
					myWorkerRunSpeedCoeff = GameConfig.BoosterWorkerRunspeed();
					break;
				case "booster.vehicle":
					myBulldozerRunSpeedCoeff = GameConfig.BoosterVehicleRunspeed();
					myCraneRunSpeedCoeff = GameConfig.BoosterVehicleRunspeed();
					myLiftCabineRunSpeedCoeff = GameConfig.BoosterVehicleRunspeed();
					myPlaneRunSpeedCoeff = GameConfig.BoosterVehicleRunspeed();
					myTrainRunSpeedCoeff = GameConfig.BoosterVehicleRunspeed();
					break;
				case "booster.helicopter":
					myHelicopterRunSpeedCoeff = GameConfig.BoosterHelicopterRunspeed();
					break;
				case "booster.boat":
					myBoatRunSpeedCoeff = GameConfig.BoosterBoatRunspeed();
					break;
				case "booster.production.speed.bone":
					applyProductionSpeedBooster( GameConfig.BoosterProductionspeed(), RescueTeamStrings.str_boneProduction);
					break;
				case "booster.production.speed.fuel":
					applyProductionSpeedBooster( GameConfig.BoosterProductionspeed(), RescueTeamStrings.str_fuelProduction);
					break;
				case "booster.production.speed.money":
					applyProductionSpeedBooster( GameConfig.BoosterProductionspeed(), RescueTeamStrings.str_moneyProduction);
					break;
				case "booster.production.speed.wood":
					applyProductionSpeedBooster( GameConfig.BoosterProductionspeed(), RescueTeamStrings.str_woodProduction);
					break;
				case "booster.production.speed.food":
					applyProductionSpeedBooster( GameConfig.BoosterProductionspeed(), RescueTeamStrings.str_foodProduction);
					break;
				// Gathers every existing gather item at once, then keeps gathering items that
				// receive the gather label later, until the booster finishes. The null check
				// prevents a second listener on a repeated start.
				case "booster.gather":
					if ( myAddLabelActionEventListenerHolder == null )
					{
						gatherItems ();
						myAddLabelActionEventListenerHolder = GameContext.eventManager.registerListener<AddLabelActionEvent>(evn => 
						{
							if ( evn.label == RescueTeamStrings.str_gatherItem )
							{
								GameContext.jobManager.doInMainThread( 0, () => 
								{
									gatherItem( evn.entity );
								}, "GatherItemJob", false, 0);
							}
						});
					}
					break;
			}
			// A new start replaces any pending end job for the same button index. The job fires
			// the finish BoosterEvent, which reaches onFinishBooster through the load-time
			// listener.
			var index = getBoosterButtonIndex( boosterName );
			if ( index > 0 )
			{
				if( myBoosterEndJobs [ index ] != null )
				{
					GameContext.gameJobManager.stop ( myBoosterEndJobs [ index ] );
					myBoosterEndJobs [ index ] = null;
				}
				var time = getBoosterTimeInMilliseconds ( boosterName );
				if ( time > 0 )
				{
					myBoosterEndJobs [ index ] = GameContext.gameJobManager.doInMainThread( time, () =>
					{
						if ( myBoosterEndJobs [ index ] != null )
						{
							GameContext.gameJobManager.stop ( myBoosterEndJobs [ index ] );
							myBoosterEndJobs [ index ] = null;
						}
						GameContext.eventManager.fireEvent( new BoosterEvent( boosterName,  false, true ) );
					}, "WaitForBoosterEndJob", false, 0);
				}
			}
		}
		
		/// <summary>
		/// Reverts each booster's effect: worker count reduced, run multipliers back to 1,
		/// production speed back to 1, and the gather listener removed.
		/// </summary>
		private void onFinishBooster( Str boosterName )
		{
			switch( boosterName.String )
			{
				case "booster.worker.add":
					UnitWorkQueue.unRegisterWorkersAmount( SystemStrings.str_worker, 1 );
					GameContext.eventManager.fireEvent( new WorkersAmountAtBaseChangedEvent( SystemStrings.str_worker, UnitWorkQueue.getWorkersAtBaseCount( SystemStrings.str_worker ) ) );
					break;
				case "booster.worker.speed":
					myWorkerRunSpeedCoeff = 1;
					break;
				case "booster.vehicle":
					myBulldozerRunSpeedCoeff = 1;
					myCraneRunSpeedCoeff = 1;
					myLiftCabineRunSpeedCoeff = 1;
					myPlaneRunSpeedCoeff = 1;
					myTrainRunSpeedCoeff = 1;
					break;
				case "booster.helicopter":
					myHelicopterRunSpeedCoeff = 1;
					break;
				case "booster.boat":
					myBoatRunSpeedCoeff = 1;
					break;
				case "booster.production.speed.bone":
					applyProductionSpeedBooster( 1, RescueTeamStrings.str_boneProduction);
					break;
				case "booster.production.speed.fuel":
					applyProductionSpeedBooster( 1, RescueTeamStrings.str_fuelProduction);
					break;
				case "booster.production.speed.money":
					applyProductionSpeedBooster( 1, RescueTeamStrings.str_moneyProduction);
					break;
				case "booster.production.speed.wood":
					applyProductionSpeedBooster( 1, RescueTeamStrings.str_woodProduction);
					break;
				case "booster.production.speed.food":
					applyProductionSpeedBooster( 1, RescueTeamStrings.str_foodProduction);
					break;
				case "booster.gather":
					if ( myAddLabelActionEventListenerHolder != null )
					{
						myAddLabelActionEventListenerHolder.unlisten();
						myAddLabelActionEventListenerHolder = null;
					}
					break;
			}
		}
		
		/// <summary>
		/// Spawns the resource-pickup flash on the item's layer at its effect dot, slightly in
		/// front on z and at half scale. A UnitFinishWorkEvent is fired for the flash entity
		/// itself.
		/// </summary>
		private void createFlashOverResource( GameEntity entity )
		{
			var respickup = GameContext.entityManager.createAndBindEntity( str_effectResPickupName, false );				
			MeshAnimator respickupMeshAnimator = respickup.getComponent< MeshAnimatorComponent >( MeshAnimatorComponent.TypeId ).getMeshAnimator();					
			respickupMeshAnimator.rendererHolder.setHSBA ( new Vector4() );
			respickupMeshAnimator.rendererHolder.updateShader();
			LayerState respickupLayerState = respickup.getComponent< LayerState >( LayerState.TypeId );
			LayerState layerState = entity.getComponent< LayerState >( LayerState.TypeId );
			respickupLayerState.layerNumber = layerState.layerNumber;
			TransformDataComponent2 coordComponent = respickup.getComponent< TransformDataComponent2 >( TransformDataComponent2.TypeId );
			UnitsManager.placeEntityAtDot( respickup, str_effectDotName, entity, false, 0, 0, -0.001f );
			coordComponent.setScale( 0.5f, 0.5f );
			GameContext.entityManager.bindEntity( respickup, null );
			GameContext.eventManager.fireEvent( new UnitFinishWorkEvent( respickup, null ) );
		}
		
		/// <summary>
		/// Walks from the end, so if gathering removes an item from the returned list, the
		/// remaining indices stay valid.
		/// </summary>
		private void gatherItems()
		{
			var gatherItems = EntityRegistry.getEntitiesWithRole( RescueTeamStrings.str_gatherItem );
			for ( var i = gatherItems.Count - 1; i >=0; --i )
			{
				gatherItem ( gatherItems [ i ] );
			}
		}
		/// <summary>
		/// Completes a collectable item without a worker. It cancels any queued work on it and runs
		/// its workCompleted and returnedToBase actions with a flash. When those actions change
		/// variables but fire no resource event of their own, it fires ResourcesAddedEvent aimed at
		/// the first worker base.
		/// </summary>
		private void gatherItem( GameEntity entity )
		{
			ActionCleanupComponent cleanupComponent = entity.getComponent< ActionCleanupComponent >( ActionCleanupComponent.TypeId );
			if( cleanupComponent != null )
			{
				FeatureBase feature = cleanupComponent.myGameObjectDescriptor.getFeature( SystemStrings.str_actorWork );
				if( feature != null && feature.getActionByType( SystemStrings.str_queueForWork) is QueueForWorkAction )
				{
					UnitWorkQueue.tryCancelWorkOnItem( entity );
				}
				feature = cleanupComponent.myGameObjectDescriptor.getFeature( SystemStrings.str_workCompleted );
				if( feature != null ) 
				{
					feature.doActions( entity, null );
				}
				feature = cleanupComponent.myGameObjectDescriptor.getFeature( SystemStrings.str_returnedToBase );
				if( feature != null ) 
				{
					createFlashOverResource( entity );
					feature.doActions( entity, null );
					ActionBase action = feature.getActionByType( SystemStrings.str_changeVariables );
					if( action != null )
					{
						var variables = ( ( ChangeVariablesAction ) action ).myVariables;
						if( variables.Count > 0 && feature.getActionByType( Str.create( "fireResourceAddedEvent" ) ) == null )
						{
							var workerBasesList = UnitWorkQueue.getWorkerBases( SystemStrings.str_worker );
							if( workerBasesList != null && workerBasesList.Count > 0 )
							{
								var target = workerBasesList[ 0 ].myWorkerBaseEntity.getComponent< TransformDataComponent2 >( TransformDataComponent2.TypeId ).getBaseObject().transform.position;
								GameContext.eventManager.fireEvent( new ResourcesAddedEvent( variables, target ) );
							}
						}
					}
				}
			}	
		}
		
		public List<BoosterTimePair> getBoosterNamesAndTimes()
		{
			return myBoosterNamesAndTimes;
		}

		/// <summary>
		/// Returns the 1-based position in the sorted booster list, or 0 when the name is not
		/// listed. With [gather, helicopter], "booster.helicopter" gives 2.
		/// </summary>
		public int getBoosterButtonIndex( Str boosterName )
		{
			for ( var i = 0; i < myBoosterNamesAndTimes.Count; ++i )
			{
				if ( myBoosterNamesAndTimes [ i ].boosterName == boosterName )
					return i + 1;
			}
			
			return 0;
		}

		/// <summary>
		/// Only booster.gather has a configured duration; every other booster returns 0 and gets no
		/// scheduled end.
		/// </summary>
		public int getBoosterTimeInMilliseconds( Str boosterName )
		{
			switch ( boosterName.String )
			{
				case "booster.gather":
					return GameConfig.BoosterGatherTime ();
			}
			return 0;
		}

		/// <summary>
		/// Scans every entity on every layer and upgrades the buildings the rules below recognise.
		/// Returns true if any building matched at least one rule.
		/// </summary>
		public override bool upgradeAllBuildings()
		{
			var foundSuitableBuilding = false;
			for ( var id = 0; id < FeatureFlags.getLayersCount(); ++id )
			{
				var entities = getEntities ( id );
				for( var i = 0; i < entities.Count; ++i )
				{
					var entity = entities[ i ];
					var anim = entity.getComponent< MeshAnimatorComponent >( MeshAnimatorComponent.TypeId ).getMeshAnimator();
					var descriptor = GameContext.entityManager.getGameObjectDescriptor( entity );
					if( descriptor != null )
					{
						// Buildings whose own work changes their mesh animator switch to the work2
						// sequence.
						var actorWork = (ActorWorkFeature) descriptor.getFeature( SystemStrings.str_actorWork );
						if ( actorWork != null && actorWork.getActionBeforeWorkTargetByType( SystemStrings.str_changeMeshAnimator ) != null )
						{
							anim.setSequence ( Str.create ( "work2" ), SequenceSwitchType.Normal );
							foundSuitableBuilding = true;
						}
						var featuresMenu = ( FeaturesMenuFeature ) descriptor.getFeature ( SystemStrings.str_featuresMenu );
						if ( featuresMenu != null )
						{
							var featuresInMenu = featuresMenu.getFeaturesInMenu ();
							ActorWorkFeature buildingWorkFeature = null;
							// Uses only the first menu feature whose exact type is
							// ActorWorkFeature; subclasses do not match.
							for ( var j = 0; j < featuresInMenu.size (); ++j )
							{
								if ( featuresInMenu.get ( j ).GetType () == typeof(ActorWorkFeature) )
								{
									buildingWorkFeature = ( ActorWorkFeature ) featuresInMenu.get ( j );
									break;
								}
							}
							if ( buildingWorkFeature != null )
							{
								if ( buildingWorkFeature.getActionBeforeWorkTargetByType ( SystemStrings.str_changeMeshAnimator ) != null )
								{
									anim.setSequence ( Str.create ( "work2" ), SequenceSwitchType.Normal );
									foundSuitableBuilding = true;
								}
								if ( buildingWorkFeature.getActionBeforeWorkTargetByType ( SystemStrings.str_createObject ) != null )
								{
									// Buildings whose menu work creates objects swap their
									// animator for a new "forge" animator at the same position.
									// The door component is pointed at the new renderer, and the
									// later checks in this loop use the new animator.
									var animPos = anim.transform.position;
									anim.setActive( false );
									anim = ( MeshAnimator ) AnimatorRegistry.createFromResource( Str.create ( "forge" ), true, false );
									anim.setSequence ( Str.create ( "work2" ), SequenceSwitchType.Normal );
									anim.transform.position = animPos;
									foundSuitableBuilding = true;
									entity.getComponent<DoorOpenComponent> ( DoorOpenComponent.TypeId ).rendererHolder = anim.rendererHolder;
								}
							}
						}
						// Owner and item production features that spawn at the character or item
						// dot run their create action once immediately.
						var ownerSpawnFeature = descriptor.getFeature ( SystemStrings.str_ownerspawn );
						if ( ownerSpawnFeature != null )
						{
							var createObjectAction = ownerSpawnFeature.getActionByType ( SystemStrings.str_createObject ) as CreateObjectAction;
							if ( createObjectAction != null && createObjectAction.getDot() == SystemStrings.str_spawn_character )
							{
								createObjectAction.process( ownerSpawnFeature, entity, () => { } );
								foundSuitableBuilding = true;
							}
						}
						var itemProductionFeature = descriptor.getFeature ( SystemStrings.str_itemProduction );
						if ( itemProductionFeature != null )
						{
							var createObjectAction = itemProductionFeature.getActionByType ( SystemStrings.str_createObject ) as CreateObjectAction;
							if ( createObjectAction != null && createObjectAction.getDot() == SystemStrings.str_spawn_item )
							{
								createObjectAction.process( itemProductionFeature, entity, () => { } );
								foundSuitableBuilding = true;
							}
						}
					}
				}
			}
			return foundSuitableBuilding;
		}
	}
}
