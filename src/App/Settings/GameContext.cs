using System.Collections.Generic;
using Entities;
using ni.core;
using ni.events;
using ni.game.based;
using ni.game.logic;
using ni.localization;
using ni.sound;
using ni.ui;
using ni.ui.shortcuts;
using ni.utils.debug;
using Synchronization;
using UnityEngine;

namespace App.Settings
{
	/// <summary>
	/// The game's shared services and registries.
	/// </summary>
	public static class GameContext
	{
		private static readonly Dictionary<string, List<string>> myEnumerations = new Dictionary<string, List<string>>();
		private static BaseBootManager myBootManager;
		private static bool myIsEditorMode;

		public static EventBus eventBus;
		public static JobScheduler jobScheduler;
		/// <summary>The jobs of the level being played; cleared when a level loads, they wait while the game is paused.</summary>
		public static JobScheduler gameplayJobManager;
		/// <summary>The level's jobs that go on while the game is paused; cleared when a level loads.</summary>
		public static JobScheduler jobManager;
		public static WindowManager windowManager;
		public static SoundManager soundManager;
		public static Localization localization;
		public static ExceptionManager exceptionManager;
		public static CollisionGroupManager collisionGroupManager;
		public static EntityEngine engine;
		public static GameObjectDescriptorManager entityManager;
		public static LogicManager logicManager;
		public static LevelManager levelManager;
		public static Preferences Preferences;
		public static StartupSteps startupSteps;
		public static ShortcutManager shortcutManager;
		public static ScreenManager screenManager;
		public static MouseControlManager mouseControlManager;
		public static LevelGoalManager levelGoalManager;
		public static RoleManager roleManager;
		public static CursorManager cursorManager;

		static GameContext()
		{
			reset();
		}

		/// <summary>Makes the services afresh, for a new game in the same process (each test's boot).</summary>
		public static void reset()
		{
			eventBus = new EventBus();
			jobScheduler = new JobScheduler();
			gameplayJobManager = new JobScheduler();
			jobManager = new JobScheduler();
			windowManager = new WindowManager();
			soundManager = new SoundManager();
			localization = new Localization();
			exceptionManager = new ExceptionManager();
			collisionGroupManager = new CollisionGroupManager();
			engine = new EntityEngine();
			entityManager = new GameObjectDescriptorManager();
			logicManager = new LogicManager();
			levelManager = new LevelManager();
			Preferences = new Preferences();
			startupSteps = new StartupSteps();
			shortcutManager = new ShortcutManager();
			screenManager = new ScreenManager();
			mouseControlManager = new MouseControlManager();
			levelGoalManager = new LevelGoalManager();
			roleManager = new RoleManager();
			cursorManager = new CursorManager();
			myEnumerations.Clear();
			myBootManager = null;
			myIsEditorMode = false;
			myIsInitialized = false;
			myIsLevelTimerReady = false;
			myLevelTime = 0f;
			localizedCaption = null;
			localizedTitle = null;
			myLandingPlace = null;
			isEditorKeysLocked = false;
			ni.manuscript.ManuscriptEngine.allowExecution(true);
			myIsEditorReloadFlag = false;
		}

		public static string localizedCaption;
		public static string localizedTitle;
		private static BaseObject myLandingPlace;
		private static bool myIsInitialized;
		private static bool myIsLevelTimerReady;
		private static float myLevelTime;

		/// <summary>Turns the level editor on or off (read back by isEditorMode).</summary>
		public static void setEditorMode(bool isEditorMode)
		{
			myIsEditorMode = isEditorMode;
		}

		/// <summary>
		/// A flag the level editor clears before each level it reloads; nothing in the code reads it.
		/// </summary>
		public static void setEditorReloadFlag(bool value)
		{
			myIsEditorReloadFlag = value;
		}

		private static bool myIsEditorReloadFlag;

		/// <summary>Keys go to the level editor only while this is false; nothing in the code sets it.</summary>
		public static bool isEditorKeysLocked;

		/// <summary>The folder the game may write to: Application.persistentDataPath.</summary>
		public static string getPersistentDataPath()
		{
			return Application.persistentDataPath;
		}

		/// <summary>A dot id no dot has yet (the ids of dots read from levels are taken as well).</summary>
		public static int takeNextDotId()
		{
			return LevelEditing.BlockerComponent.takeNextDotId();
		}

		/// <summary>The window manager under another name (the same as windowManager).</summary>
		public static WindowManager WindowManager
		{
			get { return windowManager; }
		}

		/// <summary>The logic variables under another name (the same as logicManager).</summary>
		public static LogicManager variableManager
		{
			get { return logicManager; }
		}

		/// <summary>The logic variables, the game's global ones among them, under another name (the same as logicManager).</summary>
		public static LogicManager GlobalVariables
		{
			get { return logicManager; }
		}

		/// <summary>The job scheduler under another name (the same as jobScheduler).</summary>
		public static JobScheduler JobRunner
		{
			get { return jobScheduler; }
		}

		/// <summary>The level's jobs under another name (the same as gameplayJobManager).</summary>
		public static JobScheduler gameJobManager
		{
			get { return gameplayJobManager; }
		}

		/// <summary>The level loader under another name (the same as levelManager).</summary>
		public static LevelManager LevelLoader
		{
			get { return levelManager; }
		}

		/// <summary>The event bus under another name (the same as eventBus).</summary>
		public static EventBus EventRunner
		{
			get { return eventBus; }
		}

		/// <summary>The level loader under another name (the same as levelManager).</summary>
		public static LevelManager sceneManager
		{
			get { return levelManager; }
		}

		/// <summary>The sound manager under another name (the same as soundManager).</summary>
		public static SoundManager SoundManager
		{
			get { return soundManager; }
		}

		/// <summary>The preferences under another name (the same as Preferences).</summary>
		public static Preferences profileService
		{
			get { return Preferences; }
		}

		/// <summary>The event bus under another name (the same as eventBus).</summary>
		public static EventBus eventManager
		{
			get { return eventBus; }
		}

		public static string buildVersion
		{
			get { return FeatureFlags.settings.getString("buildVersion", ""); }
		}

		/// <summary>Runs the frame's due jobs; the boot manager calls it every frame.</summary>
		public static void update()
		{
			int elapsed = Mathf.RoundToInt(Time.deltaTime * 1000f);
			jobScheduler.update(elapsed);
			jobManager.update(elapsed);
			if (!global::a.AppBootstrap.isGamePaused())
			{
				gameplayJobManager.update(elapsed);
				myLevelTime += elapsed;
				global::a.AppBootstrap.gameSeconds += elapsed / 1000f;
			}
			shortcutManager.update();
		}

		public static void setBootManager(BaseBootManager bootManager)
		{
			myBootManager = bootManager;
		}

		/// <summary>The running game: the boot manager that registered itself.</summary>
		public static BaseBootManager getGame()
		{
			return myBootManager;
		}

		/// <summary>Readies the services for the game, once: the level timer follows the levels' loading.</summary>
		public static void initialize()
		{
			if (myIsInitialized)
				return;
			myIsInitialized = true;
			eventBus.registerListener<LevelLoadedEvent>(evt =>
			{
				myLevelTime = 0f;
				myIsLevelTimerReady = true;
			});
			eventBus.registerListener<LevelUnLoadedEvent>(evt => myIsLevelTimerReady = false);
		}

		/// <summary>Whether a level is on and its time counts.</summary>
		public static bool isLevelTimerReady()
		{
			return myIsLevelTimerReady;
		}

		/// <summary>The time the level has been played (not paused), in milliseconds.</summary>
		public static float getLevelTime()
		{
			return myLevelTime;
		}

		/// <summary>The object the game's hover selectors listen on; it is kept over every screen.</summary>
		public static void setLandingPlace(BaseObject landingPlace)
		{
			myLandingPlace = landingPlace;
			moveToPersistentRoot(landingPlace);
		}

		public static void debugEnableLogs(bool isEnabled)
		{
			global::a.AppBootstrap.enableLogging(isEnabled);
		}

		/// <summary>Applies the quality the settings ask for (graphicsQuality, 0 the lowest).</summary>
		public static void applyGraphicsSettings()
		{
			QualitySettings.SetQualityLevel(FeatureFlags.settings.getInt("graphicsQuality", 0), true);
		}

		/// <summary>Whether levels are played from the tactical map (tacticalMapMode).</summary>
		public static bool isTacticalMapMode()
		{
			return FeatureFlags.settings.getBool("tacticalMapMode", false);
		}

		/// <summary>Whether the game runs in locked-workers mode (the setting lockedWorkersMode): the workers a work can have are all the role's workers less the busy ones, not the free ones.</summary>
		public static bool IsLockedWorkersMode()
		{
			return FeatureFlags.settings.getBool("lockedWorkersMode", false);
		}

		/// <summary>Whether a recorded game is being replayed (replaySession); a replay saves nothing.</summary>
		public static bool isReplaySession()
		{
			return FeatureFlags.settings.getBool("replaySession", false);
		}

		/// <summary>Keeps the object (a window too) over every screen and level change.</summary>
		public static void moveToPersistentRoot(BaseObject obj)
		{
			Object.DontDestroyOnLoad(obj.gameObject);
			windowManager.keep(obj);
		}

		/// <summary>The same as moveToPersistentRoot.</summary>
		public static void addObjectAfterPause(BaseObject obj)
		{
			moveToPersistentRoot(obj);
		}

		public static void setupPlayerSlot(int index, ni.utils.str.Str name, bool isTimed, bool isOpen)
		{
			Preferences.setupPlayerSlot(index, name, isTimed, isOpen);
		}

		public static int getPlayerSlotsCount()
		{
			return Preferences.getPlayerSlotsCount();
		}

		public static ni.utils.str.Str getPlayerSlotName(int index)
		{
			return Preferences.getPlayerSlotName(index);
		}

		/// <summary>The difficulty the current player plays at: the name of its player slot.</summary>
		public static ni.utils.str.Str getDifficulty()
		{
			return Preferences.getCurrentPlayerName();
		}

		public static Camera getMainCamera()
		{
			return Camera.main;
		}

		public static bool hasMainCamera()
		{
			return Camera.main != null;
		}

		/// <summary>The camera that shows the game.</summary>
		public static Camera getCameraHolder()
		{
			return Camera.main;
		}

		/// <summary>Whether the game runs under a test of its own making (testMode); a level then skips its start.</summary>
		public static bool isTest()
		{
			return FeatureFlags.settings.getBool("testMode", false);
		}

		/// <summary>The name that starts the current player's preference keys.</summary>
		public static ni.utils.str.Str getCurrentPlayerName()
		{
			return Preferences.getCurrentPlayerName();
		}

		/// <summary>Whether the level guide shows the level's times (the setting showLevelTimes).</summary>
		public static bool isShowLevelTimes()
		{
			return FeatureFlags.settings.getBool("showLevelTimes", true);
		}

		/// <summary>Puts the object into the level being played.</summary>
		public static void addToCurrentLevel(BaseObject obj)
		{
			LevelObject.getLevelObject().addChild(obj);
		}

		/// <summary>Whether the level editor is on.</summary>
		public static bool isEditorMode()
		{
			return myIsEditorMode;
		}

		/// <summary>Whether the screen filters of effects stay on after the effect.</summary>
		public static bool keepsScreenEffects()
		{
			return FeatureFlags.settings.getBool("keepScreenEffects", false);
		}

		/// <summary>The object that shows the game, whose screen filters apply to everything: the main camera's.</summary>
		public static GameObject getGameScreen()
		{
			return Camera.main.gameObject;
		}

		/// <summary>Keeps a window of the framework's own, such as the shade between screens.</summary>
		public static void addWindow(UIWindowBaseObject window)
		{
			windowManager.addWindow(window, WindowType.SystemTop);
		}

		/// <summary>Adds a value to the named enumeration; a name collects its values in order.</summary>
		public static void Set(string enumName, string value)
		{
			List<string> values;
			if (!myEnumerations.TryGetValue(enumName, out values))
			{
				values = new List<string>();
				myEnumerations.Add(enumName, values);
			}
			values.Add(value);
		}

		/// <summary>The values registered under the enumeration name, in order; empty for an unknown name.</summary>
		public static List<string> getEnumValues(string enumName)
		{
			List<string> values;
			return myEnumerations.TryGetValue(enumName, out values) ? new List<string>(values) : new List<string>();
		}
	}
}
