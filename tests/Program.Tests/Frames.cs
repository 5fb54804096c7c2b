using System;
using System.Linq;
using System.Reflection;
using App.Settings;
using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using ni.serialization;
using ni.ui;
using ni.utils.json;
using rescueteam;
using rescueteam.ui;
using UnityEngine;

namespace Program.Tests
{
	/// <summary>
	/// Starts the game as the start does, and helpers to load levels, click objects and step frames
	/// until something holds.
	/// </summary>
	public static class Frames
	{
		/// <summary>Puts these feature flags in place of the game's until the result is disposed.</summary>
		public static IDisposable flags(string json)
		{
			return flags(JSONNode.Parse(json));
		}

		public static IDisposable flags(JSONNode json)
		{
			return new FlagsInPlace(json);
		}

		/// <summary>The text of the shipped feature flags.</summary>
		public static string shippedFlags()
		{
			return System.IO.File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "Resources/Config/featureFlags.txt"));
		}

		private sealed class FlagsInPlace : IDisposable
		{
			private static readonly FieldInfo mySettings = typeof(FeatureFlags).GetField("mySettings", BindingFlags.NonPublic | BindingFlags.Static);
			private readonly object myStandard = mySettings.GetValue(null);

			public FlagsInPlace(JSONNode json)
			{
				mySettings.SetValue(null, new JsonSerializer(json));
			}

			public void Dispose()
			{
				mySettings.SetValue(null, myStandard);
			}
		}

		/// <summary>
		/// A new game as the start makes it: a new scene, fresh services, preferences in a new folder of their own, and the
		/// boot object with RescueTeamBootManager, stepped until the main menu is up.
		/// </summary>
		public static RescueTeamBootManager start()
		{
			EngineHost.reset();
			GameContext.reset();
			a.AppBootstrap.setGamePaused(false);
			Application.persistentDataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "ProgramTests", Guid.NewGuid().ToString("N"));
			bool menuLoaded = false;
			GameContext.eventBus.registerListener<UIWindowLoadedEvent>(evt => menuLoaded = true);
			GameObject bootObject = new GameObject("Boot");
			UnityEngine.Object.DontDestroyOnLoad(bootObject);
			RescueTeamBootManager boot = bootObject.AddComponent<RescueTeamBootManager>();
			until(() => menuLoaded);
			return boot;
		}

		/// <summary>Loads the level and steps until LevelLoadedEvent has come.</summary>
		public static LevelObject load(string path, bool directFile = false)
		{
			LevelObject loaded = null;
			ni.events.IListenerHolder holder = GameContext.eventBus.registerListener<LevelLoadedEvent>(evt => loaded = evt.levelObject);
			GameContext.levelManager.loadLevelAsync(ni.utils.str.Str.create(path), 0, true, directFile);
			until(() => loaded != null);
			holder.unlisten();
			return loaded;
		}

		/// <summary>
		/// Loads the level and starts it as a player does: the start window's Start, then a click on
		/// the play area; steps until the game goes on.
		/// </summary>
		public static EELevelObject loadLevel(string path, bool directFile = false)
		{
			return begin(load(path, directFile));
		}

		/// <summary>Plays the level of the number as its map button does (PLAY_LEVEL_n) and starts it as a player does.</summary>
		public static EELevelObject play(int levelNumber)
		{
			LevelObject loaded = null;
			ni.events.IListenerHolder holder = GameContext.eventBus.registerListener<LevelLoadedEvent>(evt => loaded = evt.levelObject);
			GameContext.eventBus.fireEvent(new ni.game.gameresources.events.ActionEvent("PLAY_LEVEL_" + levelNumber));
			until(() => loaded != null);
			holder.unlisten();
			return begin(loaded);
		}

		/// <summary>Starts the loaded level as a player does: the start window's Start, then a click on the play area.</summary>
		public static EELevelObject begin(LevelObject loaded)
		{
			until(() => rescueteam.RescueTeamLevel.myLevelStartWindow != null && rescueteam.RescueTeamLevel.myLevelStartWindow.isAlive() && rescueteam.RescueTeamLevel.myLevelStartWindow.isActive());
			click(rescueteam.RescueTeamLevel.myLevelStartWindow.getChildByName<ni.game.based.ui.NIButton>("StartButton"));
			until(() => LevelManager.InLevel);
			EngineHost.click(2, 2);
			until(() => !a.AppBootstrap.isGamePaused());
			return (EELevelObject)loaded;
		}

		/// <summary>Whether the screen shows the text (an active object's text is just that).</summary>
		public static bool shows(string text)
		{
			return EngineHost.printScreen().Contains("\"" + text + "\"");
		}

		/// <summary>The text of the window's child.</summary>
		public static string text(BaseObject window, string child)
		{
			return window.getChildByName<TextObjectTMP>(child).GetComponent<TextMesh>().text;
		}

		/// <summary>The screen showing (a screen's root is "LevelObjects"), or null between screens.</summary>
		public static UIWindowBaseObject screen()
		{
			GameObject root = GameObject.Find("LevelObjects");
			return root == null ? null : root.GetComponent<UIWindowBaseObject>();
		}

		/// <summary>Presses the button of the screen and steps until the next screen is up.</summary>
		public static UIWindowBaseObject press(string button)
		{
			UIWindowBaseObject before = screen();
			click(before.getChildByName<NIButton>(button));
			until(() => !before.isAlive() && screen() != null);
			return screen();
		}

		/// <summary>The pause box the boot made, kept over the screens.</summary>
		public static UIWindowPauseObject pauseBox()
		{
			return GameContext.windowManager.getWindows().OfType<UIWindowPauseObject>().Single();
		}

		public static void click(Component target)
		{
			Vector3 screen = Camera.main.WorldToScreenPoint(target.transform.position);
			EngineHost.click(screen.x, screen.y);
		}

		/// <summary>Steps frames until the condition holds (at most the limit); gives the frames stepped.</summary>
		public static int until(Func<bool> condition, int limit = 500)
		{
			int frames = 0;
			while (!condition())
			{
				if (++frames > limit)
					throw new TimeoutException("condition not met in " + limit + " frames");
				EngineHost.step();
			}
			return frames;
		}
	}
}
