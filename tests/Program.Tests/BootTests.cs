/*
 * Drives the booted game through EngineHost's keys, clicks and steps, and checks what it shows:
 * the main menu, the map and a level's first click, settings that start a level by themselves or
 * change how a level ends, the actions that load levels, and the menu's windows. Each test calls
 * Frames.start first. The tests that change settings hold the Frames.flags result in a using block
 * for the length of the test. Screens are read with screen() and text() from Frames.
 */
using System.Collections.Generic;
using System.Linq;
using App.Settings;
using ni.events;
using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using ni.game.gameresources.events;
using ni.ui;
using rescueteam;
using rescueteam.ui;
using UnityEngine;
using Xunit;
using static Program.Tests.Frames;

namespace Program.Tests
{
	public class BootTests
	{
		[Fact]
		public void BootShowsTheMainMenuWithTheCurrentPlayer()
		{
			// The menu must be the screen right after start, with no further steps in between.
			Frames.start();
			MainMenuWindow menu = Assert.IsType<MainMenuWindow>(screen());
			Assert.Equal("Program", text(menu, "title"));
			Assert.Equal("Player", text(menu, "UserNameText"));
			// The game that GameContext hands out is the very boot manager component on the
			// scene's Boot object.
			Assert.Same(GameContext.getGame(), GameObject.Find("Boot").GetComponent<RescueTeamBootManager>());
			Assert.Equal("newbie", GameContext.getCurrentPlayerName().String);
			// The printed line gives the object's name, its position triple and the quoted text.
			Assert.Contains("UserNameText (0.00, 6.50, 900.00) \"Player\"", EngineHost.printScreen());
			// The enumerations read from the data hold the money resource and the Popup window
			// kind.
			Assert.Contains("money", GameContext.getEnumValues(ResourceEnumerations.EnumName));
			Assert.Contains("Popup", GameContext.getEnumValues(WindowEnumerations.EnumName));

			// The named shortcut app.fps is F11 in the data: it shows the frame rate and takes it away.
			EngineHost.setKey(KeyCode.F11, true);
			// The key is held for one step and released for one step; that single press puts
			// FpsStats on the main camera.
			EngineHost.step();
			EngineHost.setKey(KeyCode.F11, false);
			EngineHost.step();
			Assert.NotNull(Camera.main.GetComponent<ni.utils.debug.FpsStats>());
			// A second press, held across two steps, takes the component off again.
			EngineHost.setKey(KeyCode.F11, true);
			EngineHost.step(2);
			Assert.Null(Camera.main.GetComponent<ni.utils.debug.FpsStats>());
		}

		[Fact]
		public void PlayGoesByTheMapToALevelThatWaitsForTheFirstClick()
		{
			Frames.start();
			// A player who has passed level 1: the map opens levels 1 and 2 only.
			GameContext.Preferences.setBool("newbie_COMPLETED_LEVEL_1", true);
			// Pressing play opens the map and records in the preferences that its comics were
			// played.
			UIWindowBaseObject map = press("play_btn");
			Assert.Equal("Map", text(map, "title"));
			Assert.True(GameContext.Preferences.getBool("MAP_COMICS_PLAYED", false));
			// Level 3 is not open to this player, so after the click and 30 steps the map is still
			// the screen.
			Frames.click(map.getChildByName<NIButton>("level3_btn"));
			EngineHost.step(30);
			Assert.Same(map, screen());
			// Level 2 is open and its button loads it, stores it as the last played level and
			// leaves the game paused.
			RescueTeamLevel level = Assert.IsType<RescueTeamLevel>(press("level2_btn"));
			Assert.Equal(2, level.getLevelNum());
			Assert.Equal(2, GameContext.Preferences.getInt("newbie_LAST_PLAYED_LEVEL"));
			Assert.True(a.AppBootstrap.isGamePaused());

			// The start window comes up some steps after the level loads, so the test waits until
			// it is active.
			Frames.until(() => RescueTeamLevel.myLevelStartWindow != null && RescueTeamLevel.myLevelStartWindow.isActive());
			Assert.Equal("The village", text(RescueTeamLevel.myLevelStartWindow, "TitleText"));
			Frames.click(RescueTeamLevel.myLevelStartWindow.getChildByName<NIButton>("StartButton"));
			GameObject clickToStart = GameObject.Find("ClickToStartText");
			Assert.Equal("Click to continue", clickToStart.GetComponent<TextMesh>().text);
			// The first click in the level is sent only once LevelManager.InLevel is true.
			Frames.until(() => LevelManager.InLevel);
			List<string> actions = new List<string>();
			// Registered after the level has loaded, the listener records only what the first
			// click causes.
			GameContext.eventBus.registerListener<ActionEvent>(evt => actions.Add(evt.ACTION));
			EngineHost.click(2, 2);
			// The click does not unpause in the same step; the value until returns when the pause
			// ends must lie between 3 and 6.
			Assert.True(a.AppBootstrap.isGamePaused());
			Assert.InRange(Frames.until(() => !a.AppBootstrap.isGamePaused()), 3, 6);
			// The only action fired is gameplay:started, and the click-to-continue text is hidden.
			Assert.Equal(new[] { "gameplay:started" }, actions);
			Assert.False(clickToStart.activeSelf);
		}

		[Fact]
		public void DebugStartLevelIsPlayedOnceTheMenuIsUp()
		{
			// The shipped settings file, with debug mode on and a start level.
			using (Frames.flags(Frames.shippedFlags().Replace("\"debugMode\": false", "\"debugMode\": true").Replace("\"startLevel\": -1", "\"startLevel\": 2")))
			{
				// The listener is added after start, so it records only level requests made once
				// the menu is up.
				List<string> actions = new List<string>();
				Frames.start();
				GameContext.eventBus.registerListener<ActionEvent>(evt => actions.Add(evt.ACTION));
				// Nothing is pressed here: the settings alone bring level 2 on screen.
				Frames.until(() => screen() is RescueTeamLevel);
				Assert.Equal(2, ((RescueTeamLevel)screen()).getLevelNum());
				EngineHost.step(50);
				// Once: the level is not asked for again.
				Assert.DoesNotContain(actions, action => action.StartsWith("PLAY_LEVEL_"));
			}
		}

		[Fact]
		public void InTacticalMapModeTheForewordAndTheAfterwordGoOnOnce()
		{
			// The flag goes in as a tacticalMapMode field inserted before the debugMode key in the
			// settings text, so the rest of the shipped settings stays as it is.
			using (Frames.flags(Frames.shippedFlags().Replace("\"debugMode\"", "\"tacticalMapMode\": true, \"debugMode\"")))
			{
				Frames.start();
				List<ni.game.logic.TriggerCompletedEvent> won = ActionTests.heard<ni.game.logic.TriggerCompletedEvent>();
				// The food basket in level 8 is clicked, then the test waits for the boot
				// manager's win popup.
				ActionTests.click(ActionTests.named(Frames.play(8), "foodbasket"));
				Frames.until(() => ((RescueTeamBootManager)GameContext.getGame()).myLevelWinPopup.isActive());
				// Ten more steps give a repeated ending time to show: still exactly one
				// levelCompleted trigger and one win_window sound.
				EngineHost.step(10);
				Assert.Single(won, evt => evt.TRIGGER_ACTION == "levelCompleted");
				Assert.Single(GameObject.Find("Sounds").GetComponents<AudioSource>(), source => source.clip.name == "win_window");
			}
		}

		[Fact]
		public void ReplayNextLevelAndMenuLoadTheirScreens()
		{
			Frames.start();
			// Frames.loadLevel puts level 2 on screen straight from its data path.
			Frames.loadLevel("Data/Levels/level002");
			LevelObject played = screen() as LevelObject;
			GameContext.eventBus.fireEvent(new ActionEvent("REPLAY_LEVEL"));
			// Waiting for the old level to die as well as for a RescueTeamLevel keeps the check
			// from passing on the level that was already there.
			Frames.until(() => !played.isAlive() && screen() is RescueTeamLevel);
			Assert.Equal(2, ((RescueTeamLevel)screen()).getLevelNum());
			// The replayed level becomes the one whose end the next wait looks for.
			played = (LevelObject)screen();
			GameContext.eventBus.fireEvent(new ActionEvent("PLAY_NEXT_LEVEL"));
			Frames.until(() => !played.isAlive() && screen() is RescueTeamLevel);
			Assert.Equal(3, ((RescueTeamLevel)screen()).getLevelNum());
			// GOTO_MENU leaves the level for the main menu, which shows the player's name again.
			GameContext.eventBus.fireEvent(new ActionEvent("GOTO_MENU"));
			Frames.until(() => screen() is MainMenuWindow);
			Assert.Equal("Player", text(screen(), "UserNameText"));
		}
	
		[Fact]
		public void MenuActionsOpenTheirWindowsAndBackClosesThem()
		{
			Frames.start();
			// Each action is paired with the window type it must open; Single below fails if it
			// opens none or more than one of that type.
			Dictionary<string, System.Type> windows = new Dictionary<string, System.Type>
			{
				{ "GOTO_OPTIONS", typeof(RescueTeamOptionsWindow) }, { "GOTO_ACHIEVES", typeof(AchievesWindow) },
				{ "GOTO_SCIENCE", typeof(ShopWindow) }, { "GOTO_AUTHORS", typeof(RescueTeamAuthorsWindow) },
				{ "GOTO_EVIDENCE", typeof(EvidenceWindow) }, { "GOTO_CRIMINAL_TAGS", typeof(CriminalTagsWindow) },
				{ "EXTRA_WINDOW", typeof(rescueteam.ui.extra.ExtraBoxWindow) }, { "CHANGE_PLAYER", typeof(RescueTeamChangePlayerWindow) }
			};
			foreach (KeyValuePair<string, System.Type> action in windows)
			{
				GameContext.eventBus.fireEvent(new ActionEvent(action.Key));
				UIWindowBaseObject window = GameContext.windowManager.getWindows().Single(open => open.GetType() == action.Value);
				// Thirty steps pass before the window's Back button is clicked.
				EngineHost.step(30);
				Frames.click(window.getChildByName<NIButton>("BackButton"));
				Assert.False(window.isAlive());
				// Closing must also leave no live window named fog behind.
				Assert.DoesNotContain(GameContext.windowManager.getWindows(), open => open.name == "fog" && open.isAlive());
			}
		}
	}
}
