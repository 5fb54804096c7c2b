using System.Collections.Generic;
using Entities;
using ni.core;
using ni.events;
using ni.game.based;
using ni.game.logic;
using ni.localization;
using ni.sound;
using ni.ui;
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
		private static IBootManager myBootManager;
		private static bool myIsEditorMode;

		public static readonly EventBus eventBus = new EventBus();
		public static readonly JobScheduler jobScheduler = new JobScheduler();
		/// <summary>The jobs of the level being played; cleared when a level loads, they wait while the game is paused.</summary>
		public static readonly JobScheduler gameplayJobManager = new JobScheduler();
		/// <summary>The level's jobs that go on while the game is paused; cleared when a level loads.</summary>
		public static readonly JobScheduler jobManager = new JobScheduler();
		public static readonly WindowManager windowManager = new WindowManager();
		public static readonly SoundManager soundManager = new SoundManager();
		public static readonly Localization localization = new Localization();
		public static readonly ExceptionManager exceptionManager = new ExceptionManager();
		public static readonly CollisionGroupManager collisionGroupManager = new CollisionGroupManager();
		public static readonly EntityEngine engine = new EntityEngine();
		public static readonly EntityManager entityManager = new EntityManager();
		public static readonly LogicManager logicManager = new LogicManager();
		public static readonly LevelManager levelManager = new LevelManager();
		public static readonly Preferences Preferences = new Preferences();

		/// <summary>The event bus under another name (twin: eventBus).</summary>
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
			if (!a.AppBootstrap.isGamePaused())
				gameplayJobManager.update(elapsed);
		}

		public static void setBootManager(IBootManager bootManager)
		{
			myBootManager = bootManager;
		}

		public static IBootManager getGame()
		{
			return myBootManager;
		}

		/// <summary>The name that starts the current player's preference keys.</summary>
		public static ni.utils.str.Str getCurrentPlayerName()
		{
			return Preferences.getCurrentPlayerName();
		}

		/// <summary>Whether the level guide shows the level's times (the setting showLevelTimes).</summary>
		public static bool f()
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
