/*
 * Boots the game and then drives its per-frame loop. Unity's Start registers debug and view
 * shortcut keys and hover listeners on a landing object, then queues the startup as zero-delay
 * "loading" jobs: context setup, startup steps, registries, scene and data-model loading, manager
 * setup, and last onStartEndProcess and the window manager. Subclasses supply the level type, the
 * data model and its processing, and may hook the start and end of startup. Update measures FPS,
 * counts down up to four splash screens before loading the start level, ticks the global systems,
 * and re-applies the screen mode when the camera's view changes. Levels are launched through
 * playLevel, which may load a briefing first, while foreword and afterword chain comics and
 * dialogs through completion callbacks.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using System;
using System.IO;
using System.Globalization;
using System.Threading;
using System.Runtime.InteropServices;

using ni.camera;
using ni.events;
using ni.game.based;
using ni.game.logic;
using ni.game.logic.actions;
using ni.game.logic.workqueue;
using ni.game.achievements; using a; using e; using ni.game.based.messages;

using ni.manuscript;
using ni.utils;
using ni.utils.debug;
using ni.utils.str;
using ni.utils.math;
using ni.serialization;
using ni.animation;
using ni.game.briefings;
using ni.ui;
using ni.utils.log.ui;

using App.Settings;
using Behaviours;
using LevelEditing;
using Synchronization;

namespace ni.core {
/// <summary>
/// A concrete subclass must implement the three abstract members below; Unity calls Start, Update
/// and the application callbacks on that component.
/// </summary>
public abstract class BaseBootManager : MonoBehaviour {

	/// <summary>
	/// Windows user32 imports, used only by setWindowTitle to rename the process window.
	/// </summary>
	[DllImport("user32.dll", CharSet = CharSet.Auto)]
	public static extern bool SetWindowText(IntPtr hwnd, string lpString);

	[DllImport("user32.dll", CharSet = CharSet.Auto)]
	public static extern IntPtr FindWindow(string className, string windowName);

	/// <summary>
	/// Passed to sceneManager.setLevelObjectType in one of the startup jobs.
	/// </summary>
	protected abstract Type getLevelType();

	/// <summary>
	/// Factory for an empty model; prepareGameResourcesInformation fills it from JSON and then
	/// hands it to onProcessDataModel.
	/// </summary>
	protected abstract DataModel createDataModel();

	/// <summary>
	/// Receives the model after it has been filled from Config/dataModel.
	/// </summary>
	protected abstract void onProcessDataModel(DataModel model);

	// Private variables

	private Vector3 myRightTopPoint;
	/// <summary>
	/// Together with myRightTopPoint, these are the world-space corners of the camera view as last
	/// seen; Update compares fresh corners against them to notice a resolution or camera change.
	/// </summary>
	private Vector3 myLeftBottomPoint;

	/// <summary>
	/// Countdowns in milliseconds for splashes one to four. A positive value means that splash is
	/// showing, and Update decrements only the first positive timer in this order.
	/// </summary>
	private float splashTimer;
	private float splashTimer2;
	private float splashTimer3;
	private float splashTimer4;

	/// <summary>
	/// Ninety percent of the current splash's wait time. A click advances the splash only after the
	/// timer has dropped below this value; with a 3000 ms wait, the minimum is 2700, so clicks
	/// during the first 300 ms are ignored.
	/// </summary>
	private float splashTimerMin;

	/// <summary>
	/// Cleared only when the fourth splash times out or is clicked through; while it is true,
	/// Update runs the splash countdowns.
	/// </summary>
	private bool myCheckSplashes = true;
	
	/// <summary>
	/// The dialog now playing; processDialog and the level-unload listener cancel and destroy it.
	/// </summary>
	private Dialog myCurrentDialog;
	private Comics myCurrentComics;
	
	/// <summary>
	/// Keeps a reference to the single-instance mutex created in start.
	/// </summary>
	private Mutex myMutex;
	
	// Public variables
	public static int Frames = 0;
	/// <summary>
	/// Frames per second, recomputed once every UpdateInterval seconds from the frames counted
	/// since LastInterval.
	/// </summary>
	public static float Fps;
	static float LastInterval;
	private static float UpdateInterval = 1f;
	public static float FutureInterval;
	
	/// <summary>
	/// Static, so showDebugStats and toggleShowBuildVersionStats act on the same components
	/// whichever instance calls them.
	/// </summary>
	static DebugStats myDebugStats;
	static BuildVersionStats myBuildVersionStats;

	/// <summary>
	/// Localization key for the message shown when switching profile fails; the localized text is
	/// used as a format string with the profile as its argument.
	/// </summary>
	private static readonly Str PROFILE_ERROR = Str.create("%PROFILE_ERROR%");

	/// <summary>
	/// Ids of the shortcut actions registered in Start.
	/// </summary>
	private static readonly Str str_AppFPS = Str.create("app.fps");
	private static readonly Str strShortcutAppCameraFilter = Str.create("app.camera.filter");
	private static readonly Str str_logsShowInExplorer = Str.create("logs.show.in.explorer");
	private static readonly Str str_AppUI = Str.create("app.ui");
	private static readonly Str str_AppLevelBorder = Str.create("app.level.border");
	private static readonly Str str_AppBuildVersion = Str.create("app.build.version");

	/// <summary>
	/// State of the saturation-filter shortcut; it starts on, so the first press removes the
	/// filter.
	/// </summary>
	private static bool myCameraFilterOn = true;

	/// <summary>
	/// Static, so the mutex check runs once per process even if start runs again.
	/// </summary>
	private static bool myMutexWasTested = false;

	public static bool LowFPSDetected = false;

	/// <summary>
	/// Receives the hover, show/hide and check-mark events handled in Start, and is handed to
	/// GameContext as the landing place.
	/// </summary>
	private BaseObject myLandingPlace;

	/// <summary>
	/// Set by loadAndRunBriefing when a briefing resource exists; the callback is kept instead of
	/// run, and the briefing scene is loaded in its place.
	/// </summary>
	protected JobCallback myBriefingCompletedDelegate;
	
	protected static readonly Str str_DataWindows_DialogScreen = Str.create("Data/Windows/DialogScreen");
	
	// Constructor

	protected BaseBootManager() {
	}

	/// <summary>
	/// Runs as one of the queued loading jobs. It initializes the context, the enumerations hook
	/// and the work queue, caches the camera corners, enforces one running instance, builds the UI
	/// event system, and sets up the localized caption and title plus the level-unload cleanup.
	/// </summary>
	private void start() {
		GameContext.initialize();
		onSetupEnumerations();
		UnitWorkQueue.init();
		myRightTopPoint = CameraUtils.getRightTopPoint();
		myLeftBottomPoint = CameraUtils.getLeftBottomPoint();

		// The mutex name is the configured name plus the OS user name, so only one instance runs
		// per user. If the mutex already exists, quit is called and the rest of start is skipped.
		// The check is skipped in debug mode.
		if (!myMutexWasTested && !FeatureFlags.isDebugMode()) {
			bool createdNew;
			myMutex = new Mutex(true, FeatureFlags.getMutexName() + Environment.UserName, out createdNew);
			if (!createdNew) {
				quit();
				return;
			}
		}
		myMutexWasTested = true;

		// Unity UI needs an EventSystem with an input module to receive pointer and keyboard
		// input; it is parented under this object.
		GameObject eventSystem = new GameObject("EventSystem");
		eventSystem.transform.parent = transform;
		eventSystem.AddComponent<EventSystem>();
		eventSystem.AddComponent<StandaloneInputModule>();
		eventSystem.AddComponent<BaseInput>();

		new GameObject("BootManager").transform.SetParent(transform);

		// The title strings are set once here, and the listener below sets them again on every
		// profile change.
		if (GameContext.localization != null) {
			GameContext.localizedCaption = GameContext.localization.getStr(FeatureFlags.getStrApplicationCaption());
			GameContext.localizedTitle = GameContext.localization.getStr(FeatureFlags.getStrApplicationTitle());
		}

		ProfileChangedEvent.listen(delegate(ProfileChangedEvent evt) {
			GameContext.localizedCaption = GameContext.localization.getStr(FeatureFlags.getStrApplicationCaption());
			GameContext.localizedTitle = GameContext.localization.getStr(FeatureFlags.getStrApplicationTitle());
		});

		// On every level unload, achievements and the profile are saved, all scripts and gameplay
		// tweens are removed, and any dialog still playing is cancelled and destroyed.
		GameContext.eventBus.registerListener<LevelUnLoadedEvent>(delegate(LevelUnLoadedEvent evt) {
			AchieveManager.save("achieve");
			GameContext.profileService.save(false);
			ManuscriptEngine.removeAll();
			TweenManager.destroyGameplayTweens();
			if (myCurrentDialog != null) {
				myCurrentDialog.cancelJob();
				myCurrentDialog.destroy();
			}
		});

		reportSystemInfo();
	}

	public virtual void onSetupEnumerations() {
	}

	public static void setWindowTitle(string oldTitle, string newTitle) {
		IntPtr hwnd = FindWindow(null, oldTitle);
		SetWindowText(hwnd, newTitle);
	}

	protected virtual void onStartBeginProcess() {
	}

	protected virtual void onStartEndProcess() {
	}
	
	/// <summary>
	/// Shortcuts, language, camera colour and hover listeners are set up immediately. Everything
	/// else is scheduled as zero-delay jobs tagged "loading", with the preloader job queued first.
	/// </summary>
	protected void Start() {
		GameContext.jobScheduler.schedule(0, new JobCallback(delegate {
			showPreloader();
		}), "loading", false, 0);
		
		// Turning the filter on re-applies the configured saturation; turning it off destroys the
		// main camera's SaturationFilter if there is one. The condition delegate always returns
		// true, so the key works everywhere.
		GameContext.shortcutManager.registerShortcutAction(strShortcutAppCameraFilter, delegate {
			myCameraFilterOn = !myCameraFilterOn;
			if (myCameraFilterOn) {
				CameraUtils.setMainCameraSaturation(FeatureFlags.getCameraSaturationFilter());
				return;
			}

			if (GameContext.hasMainCamera()) {
				SaturationFilter cameraFilter = GameContext.getMainCamera().GetComponent<SaturationFilter>();
				if (cameraFilter != null) {
					BaseObject.destroy(cameraFilter);
				}
			}
		}, delegate {
			return true;
		}, false);

		// Adds FpsStats to the main camera, or destroys it if it is already there.
		GameContext.shortcutManager.registerShortcutAction(str_AppFPS, delegate {
			FpsStats fpsStats = GameContext.getMainCamera().GetComponent<FpsStats>();
			if (fpsStats == null) {
				TransformUtils.getOrAddComponent<FpsStats>(GameContext.getMainCamera());
			} else {
				BaseObject.destroy(fpsStats);
			}
		}, delegate {
			return true;
		}, false);

		// Opens the logs folder, but only in debug mode; in other modes the key does nothing.
		GameContext.shortcutManager.registerShortcutAction(str_logsShowInExplorer, delegate {
			if (FeatureFlags.isDebugMode()) {
				ExplorerLauncher.openFolder(NILoggerAppWindow.getOrCreateLogsDir());
			}
		}, delegate {
			return true;
		}, false);

		// The level's interface and its border (in a level only, not over the menus) and the build's
		// version label, each turned on and off by its key.
		ArrivalCondition inLevel = delegate { return LevelManager.InLevel; };
		GameContext.shortcutManager.registerShortcutAction(str_AppUI, toggleShowUI, inLevel, false);
		GameContext.shortcutManager.registerShortcutAction(str_AppLevelBorder, toggleShowLevelBorder, inLevel, false);
		GameContext.shortcutManager.registerShortcutAction(str_AppBuildVersion, toggleShowBuildVersionStats, null, false);

		// Set before the later jobs look up localized title strings.
		GameContext.localization.setLanguage(FeatureFlags.getDefaultLanguage());
		
		// The main camera clears to opaque black.
		Color bgColor = GameContext.getMainCamera().backgroundColor;
		bgColor = Color.black;
		bgColor.a = 1f;
		GameContext.getMainCamera().backgroundColor = bgColor;
		
		// Hover-enter adds the hover selector; hover, hide and check-mark events remove it.
		myLandingPlace = BaseObject.createObject<BaseObject>();
		
		myLandingPlace.listenEvents<EntityHoverEnterEvent>(delegate(EntityHoverEnterEvent evt) {
			processEnterHover(evt.entity);
		});

		myLandingPlace.listenEvents<EntityHoverLeaveEvent>(delegate(EntityHoverLeaveEvent evt) {
			processLeaveHover(evt.entity);
		});

		myLandingPlace.listenEvents<EntityHoverEvent>(delegate(EntityHoverEvent evt) {
			processLeaveHover(evt.target);
		});

		myLandingPlace.listenEvents<EntityShowHideEvent>(delegate(EntityShowHideEvent evt) {
			if (!evt.myIsShow) {
				processLeaveHover(evt.myEntity.getEntity());
			}
		});

		myLandingPlace.listenEvents<CheckMarkEvent>(delegate(CheckMarkEvent evt) {
			processLeaveHover(evt.targetEntity);
		});

		// Fixes number and date formatting and parsing on the main thread to en-US, whatever the
		// OS locale; for example, "1.5" parses with a dot.
		Thread.CurrentThread.CurrentCulture = new CultureInfo("en-us");
		
		GameContext.jobScheduler.schedule(0, new JobCallback(() => start()), "loading", false, 0);

		GameContext.jobScheduler.schedule(0, new JobCallback(() => onStartBeginProcess()), "loading", false, 0);

		// Startup steps one to four are registered here; five and six are registered in a later
		// job.
		GameContext.jobScheduler.schedule(0, new JobCallback(() => {
			GameContext.startupSteps.register(new StartupStepOne());
			GameContext.startupSteps.register(new StartupStepTwo());
			GameContext.startupSteps.register(new StartupStepThree());
			GameContext.startupSteps.register(new StartupStepFour());
		}), "loading", false, 0);
		
		GameContext.jobScheduler.schedule(0, new JobCallback(delegate {
			TransformDataComponent2.initialize();
		}), "loading", false, 0);

		GameContext.jobScheduler.schedule(0, new JobCallback(() => ObjectSelector.loadRegistry()), "loading", false, 0);

		GameContext.jobScheduler.schedule(0, new JobCallback(delegate {
			BlockerComponent.preload();
		}), "loading", false, 0);
		
		GameContext.jobScheduler.schedule(0, new JobCallback(delegate {
			GameContext.startupSteps.register(new StartupStepFive());
			GameContext.startupSteps.register(new StartupStepSix());
			
			// Starts a fresh one-second FPS window from the current time.
			Frames = 0;
			
			LastInterval = Time.realtimeSinceStartup;
			FutureInterval = LastInterval + UpdateInterval;

			GameContext.setBootManager(this);

			if (FeatureFlags.isDebugMode()) {
				showDebugStats(FeatureFlags.isDebugStatsShown());
				GameContext.debugEnableLogs(DebugConfig.getBool("EnableLogs", false));
			}

			// Re-applies the screen's current fullscreen state without the flag that Update
			// passes.
			GameContext.screenManager.setFullscreen(Screen.fullScreen, false);

			CameraUtils.setMainCameraSaturation(FeatureFlags.getCameraSaturationFilter());
		}), "loading", false, 0);

		GameContext.jobScheduler.schedule(0, new JobCallback(delegate {
			// Finds the window by its current title, Application.productName, and replaces that
			// title with the localized title plus a debug or build postfix.
			setWindowTitle(Application.productName, GameContext.localization.getStr(FeatureFlags.getStrApplicationTitle()) + 
				(FeatureFlags.isSceneConfigurationMode() ? FeatureFlags.getStrDebugPostfix() : FeatureFlags.getStrBuildPostfix()));
			GameContext.sceneManager.unloadAllScenes();
		}), "loading", false, 0);

		GameContext.jobScheduler.schedule(0, new JobCallback(delegate {
			ManuscriptEngine.loadEngineScripts();
		}), "loading", false, 0);
		
		GameContext.jobScheduler.schedule(0, new JobCallback(delegate {
			GameContext.sceneManager.createScene("MySplash");
		}), "loading", false, 0);

		GameContext.jobScheduler.schedule(0, new JobCallback(delegate {
			// The first call builds the data model from JSON, and later calls return the same
			// instance.
			getGameDataModel();
			
			GameContext.setLandingPlace(myLandingPlace);
		}), "loading", false, 0);

		GameContext.jobScheduler.schedule(0, new JobCallback(delegate {
			GameContext.mouseControlManager.initialize();
			GameContext.levelGoalManager.initialize();
			GameContext.windowManager._sys_setup();

			GameContext.eventBus.registerListener<GameplayModeEvent>(onSetGameplayModeHandler);
			GameContext.eventBus.registerListener<ChangePlayerEvent>(onChangePlayerHandler);
		}), "loading", false, 0);

		GameContext.jobScheduler.schedule(0, new JobCallback(delegate {
			AnimatorRegistry.loadRegistry();
		}), "loading", false, 0);

		GameContext.jobScheduler.schedule(0, new JobCallback(delegate {
			AnimatorRegistry.loadObjectsData();
		}), "loading", false, 0);

		GameContext.jobScheduler.schedule(0, new JobCallback(delegate {
			GameContext.sceneManager.setLevelObjectType(getLevelType());

			GameContext.eventBus.registerListener<LevelLoadedEvent>(onLevelLoadedHandler);
			GameContext.eventBus.registerListener<LevelUnLoadedEvent>(onLevelUnLoadedHandler);
		}), "loading", false, 0);

		GameContext.jobScheduler.schedule(0, new JobCallback(delegate {
			GameContext.soundManager.initialize();
		}), "loading", false, 0);

		// The subclass's end hook runs before the window manager is initialized.
		GameContext.jobScheduler.schedule(0, new JobCallback(delegate {
			onStartEndProcess();
			
			GameContext.windowManager.initialize();
		}), "loading", false, 0);

	}

	protected virtual void showPreloader() {
	}

	/// <summary>
	/// Outside debug mode, a level that was already completed loses its tutorial scripts; otherwise
	/// tutorial scripts get a completion callback that updates tutorial permissions. In debug mode,
	/// tutorials are always kept.
	/// </summary>
	protected virtual void onLevelLoadedHandler(LevelLoadedEvent anEvent) {
		GameContext.applyGraphicsSettings();
		
		if (!FeatureFlags.isDebugMode() && LogicHelper.isLevelWasCompleted(anEvent.levelObject.getLevelNum(), null)) {
			ManuscriptEngine.removeScriptsByType(SystemStrings.str_tutorial);
		} else {
			ManuscriptEngine.addCompletedDelegateForScriptsByType(SystemStrings.str_tutorial, () => LogicHelper.setTutorialsPermissions());
		}
	}

	protected virtual void onLevelUnLoadedHandler(LevelUnLoadedEvent anEvent) {
		GameContext.roleManager.removeAllRoles();
	}

	protected virtual void onSetGameplayModeHandler(GameplayModeEvent evt) {
	}

	/// <summary>
	/// Applies the new player's tutorial permissions, then picks cursor 0 if the profile's
	/// custom-cursor flag is set (true by default), or the default cursor otherwise.
	/// </summary>
	protected virtual void onChangePlayerHandler(ChangePlayerEvent evt) {
		LogicHelper.setTutorialsPermissions();
		if (GameContext.profileService.getBool("CUSTOM_CURSOR_CHECKBOX_STATE", true)) {
			GameContext.cursorManager.setCursor(0);
			return;
		}

		GameContext.cursorManager.resetCursor();
	}
	
	// Methods
	public void showDebugStats(bool isVisible) {
		if (isVisible) {
			myDebugStats = TransformUtils.getOrAddComponent<DebugStats>(gameObject);
		}
		else{
			if (myDebugStats != null) {
				BaseObject.destroy(myDebugStats);
			}
		}
	}

	public bool isDebugStatsShown() {
		return myDebugStats != null;
	}
	/// <summary>
	/// Destroys the version label if one is held, otherwise adds it to this object.
	/// </summary>
	public void toggleShowBuildVersionStats() {
		if (myBuildVersionStats != null) {
			BaseObject.destroy(myBuildVersionStats);
		}
		else{
			myBuildVersionStats = TransformUtils.getOrAddComponent<BuildVersionStats>(gameObject);
		}
	}
	/// <summary>
	/// Starts the splash chain at splash one.
	/// </summary>
	protected virtual void started() {
		initSplash1();
	}
	
	/// <summary>
	/// Reloads the current level by number; without a level object it does nothing.
	/// </summary>
	public void replayLevel() {
		LevelObject levelObject = LevelObject.getLevelObject();
		if (levelObject != null) {
			int levelNum = levelObject.getLevelNum();
			playLevel(levelNum + "");
		}
	}
	
	/// <summary>
	/// Loads the level after the current one; level 7 becomes "8", which playLevel pads to "008".
	/// </summary>
	public void playNextLevel() {
		LevelObject levelObject = LevelObject.getLevelObject();
		if (levelObject != null) {
			int levelNum = levelObject.getLevelNum();
			levelNum++;
			playLevel(levelNum + "");
		}
	}
	
	/// <summary>
	/// Left-pads the number with zeros to three digits ("7" becomes "007", "12" becomes "012";
	/// longer strings are unchanged) to build Data/Levels/levelNNN. In tactical-map mode, or in
	/// debug mode with comics and dialogs off, the level loads directly; otherwise a briefing is
	/// tried first.
	/// </summary>
	public void playLevel(string levelNum) {
		while (levelNum.Length < 3) {
			levelNum = "0" + levelNum;
		}
		
		if (GameContext.isTacticalMapMode() || 
			(FeatureFlags.isDebugMode() && !DebugConfig.getBool("ShowComicsAndDialogs", true))){
			GameContext.sceneManager.loadLevelAsync(Str.create("Data/Levels/level" + levelNum), 0, true, false);
		} else {
			loadAndRunBriefing(false, levelNum, delegate {
				GameContext.sceneManager.loadLevelAsync(Str.create("Data/Levels/level" + levelNum), 0, true, false);
			});
		}
	}
	
	/// <summary>
	/// Checks for the briefing under Common/Data/Briefings in Resources, but loads the scene from
	/// Data/Briefings. If none exists, completed runs at once, which in playLevel loads the level.
	/// </summary>
	protected void loadAndRunBriefing(bool isFinal, string levelNum, JobCallback completed) {
		string briefingFilepath = "Data/Briefings/briefing" + levelNum;
		if (Resources.Load("Common/Data/Briefings/briefing" + levelNum) != null) {
			myBriefingCompletedDelegate = completed;
			
			GameContext.jobScheduler
				.schedule(0, new JobCallback(delegate {
					GameContext.sceneManager.loadLevelAsync(Str.create(briefingFilepath), 0, true, false);
				}), "Load briefing : " + briefingFilepath, false, 0);
		} else {
			completed();
		}
	}
	
	public virtual void toggleShowUI() {
	}

	public virtual void toggleShowLevelBorder() {
	}
	
	public virtual void showUI(bool isShow) {
	}
	
	/// <summary>
	/// Each initSplashN shows splash N if its flag is set, its image name is non-empty and a png or
	/// jpg exists at the given relative path, which is resolved against the working directory.
	/// Otherwise it falls through to the next splash, and after the fourth to the start level.
	/// </summary>
	private void initSplash1() {
		if (FeatureFlags.isShowSplash() && !Str.isNullOrEmpty(FeatureFlags.getFirstSplashImage()) && 
		(File.Exists("Assets/Resources/Common/splash1.png") || File.Exists("Assets/Resources/Common/splash1.jpg"))) {
			SplashWindow splash = BaseObject.createObject<SplashWindow>();
			GameContext.windowManager.addWindow(splash, WindowType.Form);
			splash.showSplash("splash1");
			
			// The wait time is in milliseconds, matching Update's deltaTime * 1000 decrement.
			splashTimer = FeatureFlags.getStartupWaitTime();
			splashTimerMin = splashTimer * 0.9f;
		}
		else {
			initSplash2();
		}
	}
	
	private void initSplash2() {
		// Zeroing the previous timer makes Update stop counting it and move on to this splash's
		// timer.
		splashTimer = 0f;
		if (FeatureFlags.isShowSplash2() && !Str.isNullOrEmpty(FeatureFlags.getSecondSplashImage()) && 
			(File.Exists("Assets/Resources/Common/splash2.png") || File.Exists("Assets/Resources/Common/splash2.jpg"))) {
			SplashWindow splash = BaseObject.createObject<SplashWindow>();
			GameContext.windowManager.addWindow(splash, WindowType.Form);
			splash.showSplash("splash2");
			
			splashTimer2 = FeatureFlags.getStartupWaitTime();
			splashTimerMin = splashTimer2 * 0.9f;
		}
		else {
			initSplash3();
		}
	}

	private void initSplash3() {
		splashTimer2 = 0f;
		if (FeatureFlags.isShowSplash3() && !Str.isNullOrEmpty(FeatureFlags.getThirdSplashImage()) && 
			(File.Exists("Assets/Resources/Common/splash3.png") || File.Exists("Assets/Resources/Common/splash3.jpg"))) {
			SplashWindow splash = BaseObject.createObject<SplashWindow>();
			GameContext.windowManager.addWindow(splash, WindowType.Form);
			splash.showSplash("splash3");
			
			splashTimer3 = FeatureFlags.getStartupWaitTime();
			splashTimerMin = splashTimer3 * 0.9f;
		}
		else {
			initSplash4();
		}
	}

	private void initSplash4() {
		splashTimer3 = 0f;
		if (FeatureFlags.isShowSplash4() && !Str.isNullOrEmpty(FeatureFlags.getFourthSplashImage()) && 
			(File.Exists("Assets/Resources/Common/splash4.png") || File.Exists("Assets/Resources/Common/splash4.jpg"))) {
			SplashWindow splash = BaseObject.createObject<SplashWindow>();
			GameContext.windowManager.addWindow(splash, WindowType.Form);
			splash.showSplash("splash4");
			
			splashTimer4 = FeatureFlags.getStartupWaitTime();
			splashTimerMin = splashTimer4 * 0.9f;
		}
		else {
			initStartLevel();
		}
	}

	private void initStartLevel() {
		splashTimer4 = 0f;
		// Stops startup with the given message if no start-level scene is configured.
		Guard.NullLocalVariable(FeatureFlags.getStartLevelScene(), "Please, setup startLevel scene in Assets/Resources/Common/Config/dataModel.txt file");
		loadStartLevel();
	}

	/// <summary>
	/// Scene-configuration mode loads its own level with 1 as the second argument; normal play
	/// loads the start scene with 0.
	/// </summary>
	private void loadStartLevel() {
		if (FeatureFlags.isSceneConfigurationMode()) {
			GameContext.sceneManager.loadLevelOrWindow(FeatureFlags.getLevelForSceneConfigurationMode(), 1);
		}
		else{
			GameContext.sceneManager.loadLevelOrWindow(FeatureFlags.getStartLevelScene(), 0);
		}
	}
	
	public virtual void Update() {
		Frames++;
		if (Time.realtimeSinceStartup > FutureInterval) {
			// Example: 58 frames over 1.02 seconds gives Fps ≈ 56.9.
			Fps = Frames / (Time.realtimeSinceStartup - LastInterval);
			Frames = 0;
			LastInterval = Time.realtimeSinceStartup;
			FutureInterval = Time.realtimeSinceStartup + UpdateInterval;
			
			if (myDebugStats != null) {
				myDebugStats.onFutureIntervalUpdated();
			}
		}
		Trigger.syncCheckTriggers();
		if (myCheckSplashes) {
			if (splashTimer > 0) {
				splashTimer -= Time.deltaTime * 1000;
				// Advances when the timer runs out, or on a click once the timer is below
				// splashTimerMin.
				if (splashTimer <= 0 || (splashTimer < splashTimerMin && GameContext.windowManager.isAnyClicked())) {
					initSplash2();
				}
			}
			else if (splashTimer2 > 0) {
				splashTimer2 -= Time.deltaTime * 1000;
				if (splashTimer2 <= 0 || (splashTimer2 < splashTimerMin && GameContext.windowManager.isAnyClicked())) {
					initSplash3();
				}
			}
			else if (splashTimer3 > 0) {
				splashTimer3 -= Time.deltaTime * 1000;
				if (splashTimer3 <= 0 || (splashTimer3 < splashTimerMin && GameContext.windowManager.isAnyClicked())) {
					initSplash4();
				}
			}
			else if (splashTimer4 > 0) {
				splashTimer4 -= Time.deltaTime * 1000;
				if (splashTimer4 <= 0 || (splashTimer4 < splashTimerMin && GameContext.windowManager.isAnyClicked())) {
					initStartLevel();
					// If splashes were skipped straight to initStartLevel, every timer is zero and
					// this flag stays true, but none of the branches run.
					myCheckSplashes = false;
				}
			}
		}

		GameContext.update();
		HoverState.update();
		TweenManager.update();
		ManuscriptEngine.update();

		// Recomputed every frame; any change in the corners re-applies the current fullscreen
		// state with true as the second argument.
		Vector3 newRightTopPoint = GameContext.getMainCamera().ScreenToWorldPoint(new Vector3(Screen.width, Screen.height));
		Vector3 newLeftBottomPoint = GameContext.getMainCamera().ScreenToWorldPoint(Vector3.zero);
		if (newRightTopPoint != myRightTopPoint || newLeftBottomPoint != myLeftBottomPoint) {
			myRightTopPoint = newRightTopPoint;
			myLeftBottomPoint = newLeftBottomPoint;
			GameContext.screenManager.setFullscreen(Screen.fullScreen, true);
		}
	}

	public void HandleException(string condition, string stackTrace, LogType type) {
	}

	/// <summary>
	/// In debug mode with EnableGamePause false, a pause is ignored but a resume is still passed
	/// on.
	/// </summary>
	void OnApplicationPause(bool pause) {
		if (pause && FeatureFlags.isDebugMode() && !DebugConfig.getBool("EnableGamePause", true)) {
			return;
		}
		
		AppBootstrap.onGamePaused(pause);
	}

	/// <summary>
	/// Losing focus is ignored under the same debug setting. Otherwise the app is marked as in the
	/// background and soundManager.openHPF gets true while unfocused.
	/// </summary>
	void OnApplicationFocus(bool hasFocus) {
		if (!hasFocus && FeatureFlags.isDebugMode() && !DebugConfig.getBool("EnableGamePause", true)) {
			return;
		}
		
		AppBootstrap.setInBackground(!hasFocus);
		GameContext.soundManager.openHPF(!hasFocus);
	}
	
	public DataModel getGameDataModel() {
		if (myDataModel == null) {
			prepareGameResourcesInformation();
		}

		return myDataModel;
	}

	DataModel myDataModel;
	/// <summary>
	/// Each call replaces the model: create, fill from the "Config/dataModel" JSON text, then let
	/// the subclass process it.
	/// </summary>
	public void prepareGameResourcesInformation() {
		myDataModel = createDataModel();
		JsonSerializer.unSerializeAsText("Config/dataModel", myDataModel);
		onProcessDataModel(myDataModel);
	}

	/// <summary>
	/// Picks the afterword comics when isFinal, otherwise the foreword comics. If they play,
	/// completed runs from their completion handler, and a final comic first destroys its frame
	/// popup; if there is no comic, or comics are turned off in debug mode, completed runs at once.
	/// </summary>
	protected void processComics(LevelObject levelObject, bool isFinal, JobCallback completed) {
		if (isFinal) {
			myCurrentComics = levelObject.getAfterwordComics();
		}
		else {
			myCurrentComics = levelObject.getForewordComics();
		}
		
		if (!FeatureFlags.isDebugMode() || DebugConfig.getBool("ShowComicsAndDialogs", true)) {
			if (myCurrentComics != null) {
				myCurrentComics.onComplete(delegate {
					if (isFinal) {
						myCurrentComics.destroyFramePopup();
					}
					
					completed();
				});
				
				myCurrentComics.start();
				return;
			}
		}
		
		completed();
	}
	
	/// <summary>
	/// Any previous dialog is cancelled and destroyed first. A null dialog runs completed at once;
	/// otherwise completed is attached as a hook handler, and the dialog either starts from its
	/// first frame or, in debug mode with dialogs off, is finished straight away.
	/// </summary>
	public void processDialog(Dialog dialog, JobCallback completed) {
		if (myCurrentDialog != null) {
			myCurrentDialog.cancelJob();
			myCurrentDialog.destroy();
		}
		
		myCurrentDialog = dialog;
		
		if (myCurrentDialog != null) {
			myCurrentDialog.addHandler(new HookHandler(() => {
				completed();
			}));
			
			if (!FeatureFlags.isDebugMode() || DebugConfig.getBool("ShowComicsAndDialogs", true)) {
				myCurrentDialog.resetCurrentFrame();
				myCurrentDialog.start();
			} else {
				myCurrentDialog.finish();
			}
		} else {
			completed();
		}
	}

	protected void processForeword(LevelObject levelObject, JobCallback completed) {
		// In tactical-map mode the completion callback runs here, and the comics and dialog chain
		// below is skipped, as the briefing is.
		if (GameContext.isTacticalMapMode()) {
			completed();
			return;
		}

		// Foreword order: comics first, then the "forewordDialog" dialog, then completed.
		processComics(levelObject, false, delegate {
			processDialog(levelObject.getDialog("forewordDialog"), delegate {
				completed();
			});
		});
	}

	protected void processAfterword(LevelObject levelObject, JobCallback completed) {
		if (GameContext.isTacticalMapMode()) {
			completed();
			return;
		}

		// Afterword order is the reverse: the "afterwordDialog" dialog, then the closing comics,
		// then completed.
		processDialog(levelObject.getDialog("afterwordDialog"), delegate {
			processComics(levelObject, true, delegate {
				completed();
			});
		});
	}

	/// <summary>
	/// These four lookups throw unless a subclass overrides them.
	/// </summary>
	public virtual int getIntSourceConstant(string key) {
		throw new NotImplementedException("Please, override method");
	}

	public virtual float getFloatSourceConstant(string key) {
		throw new NotImplementedException("Please, override method");		
	}
	
	public virtual bool getBoolSourceConstant(string key) {
		throw new NotImplementedException("Please, override method");
	}
	
	public virtual Str getStrSourceConstant(string key) {
		throw new NotImplementedException("Please, override method");
	}
	
	/// <summary>
	/// Returns 1 for every entity unless overridden.
	/// </summary>
	public virtual float getWorkTimeCoeff(GameEntity targetEntity) {
		return 1;
	}
	
	/// <summary>
	/// Opens the dialog screen as a popup with a fade-in.
	/// </summary>
	public virtual BaseDialogWindow createDialogWindow() {
		return GameContext.windowManager.openWindow<BaseDialogWindow>(str_DataWindows_DialogScreen, WindowType.Popup, TweenFactory.fadeIn);
	}

	/// <summary>
	/// Reads the current profile's saturation, 0 by default. Only a non-zero value adds or enables
	/// the camera's SaturationFilter with hsba (0, saturation, 0, 1) and refreshes its shader; a
	/// zero value leaves any existing filter untouched.
	/// </summary>
	public static void loadCameraFilterIfNecessary() {
		if (GameContext.hasMainCamera()) {
			float saturation = GameContext.profileService.getFloat(GameContext.profileService.getCurrentIndex(), "HSBA.saturation", 0f);
			if (NIMathUtils.notZero(saturation)) {
				SaturationFilter cameraFilter = TransformUtils.getOrAddComponent<SaturationFilter>(GameContext.getMainCamera().gameObject);
				cameraFilter.hsba = new Vector4(0f, saturation, 0f, 1f);
				cameraFilter.enabled = true;
				cameraFilter.updateShader();
			}
		}
	}

	/// <summary>
	/// Skips entities that are marked in the work queue or still under construction.
	/// </summary>
	private void processEnterHover(GameEntity entity) {
		if (!UnitWorkQueue.isEntityMarked(entity) && !EntityUtils.isUnderConstruction(entity)) {
			ObjectSelector.addObjectSelector(SystemStrings.str_ObjectSelectorHover, entity, null);
		}
	}

	private void processLeaveHover(GameEntity entity) {
		removeHoverSelector(entity);
	}
	
	public void removeHoverSelector(GameEntity entity) {
		ObjectSelector.removeObjectSelector(SystemStrings.str_ObjectSelectorHover, entity);
	}

	public static void reportSystemInfo() {
	}

	/// <summary>
	/// With no profiles, it schedules the create-player window after a delay of 100 and never calls
	/// complete. Otherwise it switches the profile and calls complete. If the switch throws
	/// NullComponentException, an error window names the profile, the profile is removed, and
	/// closing the window retries with index 0.
	/// </summary>
	public static void tryToChangePlayer(int playerIndex, ActionCallback complete = null) {
		if (GameContext.profileService.getCount() == 0) {
			GameContext.jobScheduler.schedule(100, new JobCallback(delegate {
				GameContext.windowManager.openWindowWithFog<CreatePlayerWindow>(FeatureFlags.getStrCreatePlayerTitle(), WindowType.System);
			}), "OpenCreatePlayerWindowJob", false, 0);
			
			return;
		}

		try {
			GameContext.profileService.setCurrentIndex(playerIndex);
			if (complete != null) {
				complete();
			}
		}
		catch (NullComponentException) {
			GameContext.jobScheduler.schedule(0, new JobCallback(delegate {
				InfoWindow window = GameContext.windowManager.openWindowWithFog<InfoWindow>(FeatureFlags.getStrErrorTitle(), WindowType.System);
				window.setInfoText(string.Format(GameContext.localization.getStr(PROFILE_ERROR), GameContext.profileService.getProfile(playerIndex)));
				GameContext.profileService.remove(playerIndex);
				
				window.setClosedDelegate(delegate {
					tryToChangePlayer(0);
				});
			
			}), "OpenCreatePlayerWindowJob", false, 0);
			
			return;
		}
	}

	/// <summary>
	/// Kills the process outside the editor; inside the editor, the call has no effect.
	/// </summary>
	public static void quit() {
		if (!Application.isEditor) {
			System.Diagnostics.Process.GetCurrentProcess().Kill();
		}
	}
}

}
