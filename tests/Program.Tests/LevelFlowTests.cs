/*
 * Drives whole levels through the Frames helpers. Each test boots a fresh game with Frames.start
 * and enters a level with Frames.play, which fires PLAY_LEVEL_n and clicks through the start
 * window, or fires the action itself. It then steps frames with EngineHost.step or Frames.until
 * and checks windows, preferences, logic variables and sounds. The frame ranges in the asserts
 * come from Frames.until counting the steps taken before its condition holds, so they shift
 * whenever the game's timers change.
 */
using System.Collections.Generic;
using System.Linq;
using App.Settings;
using Behaviours;
using LevelEditing;
using ni.game.based;
using ni.game.based.ui;
using ni.game.gameresources.events;
using ni.game.logic;
using ni.game.logic.workqueue;
using ni.game.tutorial;
using ni.manuscript;
using ni.ui;
using ni.utils.str;
using rescueteam;
using rescueteam.ui;
using UnityEngine;
using Xunit;
using static Program.Tests.Frames;
using static Program.Tests.ActionTests;

namespace Program.Tests
{
	/// <summary>A level from its start window to its win popup, its pauses, and RescueTeamLevel's jobs in it.</summary>
	public class LevelFlowTests
	{
		/// <summary>
		/// Prefix of every per-player preference key built here, such as newbie_STARS_LEVEL_1. The
		/// asserts only pass if it matches the profile the freshly started game writes under.
		/// </summary>
		private static readonly string player = "newbie";

		/// <summary>
		/// Records the ACTION of every ActionEvent fired from now on and returns the live list. The
		/// listener holder is dropped, so it stays registered for the rest of the test.
		/// </summary>
		private static List<string> actions()
		{
			List<string> heard = new List<string>();
			GameContext.eventBus.registerListener<ActionEvent>(evt => heard.Add(evt.ACTION));
			return heard;
		}

		/// <summary>
		/// The start window is null before the level creates it, so the null check must come before
		/// isAlive.
		/// </summary>
		private static bool isUp(UIWindowBaseObject window)
		{
			return window != null && window.isAlive() && window.isActive();
		}

		[Fact]
		public void TheStartWindowComes1200MsAfterTheLoadAndWaitsWhileThePauseBoxIsUp()
		{
			Frames.start();
			// Fires the map action directly instead of using Frames.play, so the test can act
			// before the start window comes.
			GameContext.eventBus.fireEvent(new ActionEvent("PLAY_LEVEL_5"));
			Frames.until(() => LevelObject.getLevelObject() is RescueTeamLevel && LevelObject.getLevelObject().isActive());
			Assert.True(TutorialManager.isFogScreenOpened());
			// The test waits 30 frames, then keeps the pause up for 100 more; during the pause the
			// start window must not come and the fog screen is closed.
			EngineHost.step(30);
			GameContext.eventBus.fireEvent(new ActionEvent("PAUSE_GAME"));
			EngineHost.step(100);
			Assert.True(pauseBox().isActive());
			Assert.False(isUp(RescueTeamLevel.myLevelStartWindow));
			Assert.False(TutorialManager.isFogScreenOpened());

			Frames.click(pauseBox().getChildByName<NIButton>("ContinueButton"));
			EngineHost.step();
			Assert.True(TutorialManager.isFogScreenOpened());
			// Steps between 27 and 31 frames, plus the one step just above: at the 20 ms a frame
			// that step(3200) for 64 s implies, that makes about 1200 ms with the 30 frames before
			// the pause, so the paused frames are not counted.
			Assert.InRange(Frames.until(() => isUp(RescueTeamLevel.myLevelStartWindow)), 27, 31);
			Assert.True(played("start_playing"));
			Frames.click(RescueTeamLevel.myLevelStartWindow.getChildByName<NIButton>("StartButton"));
			// Start only hides the window; ClickToStartText shows that the level still waits for
			// the play-area click that Frames.begin makes.
			Assert.False(RescueTeamLevel.myLevelStartWindow.isActive());
			Assert.True(GameObject.Find("ClickToStartText").activeSelf);
			Assert.True(LevelManager.InLevel);
		}

		[Fact]
		public void LosingTheFocusPausesAndTheBoxReplaysOnceItIsConfirmed()
		{
			Frames.start();
			LevelObject first = Frames.play(5);
			// Broadcasts Unity's OnApplicationFocus(false) message; one step later the game must
			// be paused with the box up.
			EngineHost.broadcast("OnApplicationFocus", false);
			EngineHost.step();
			Assert.True(a.AppBootstrap.isGamePaused());
			Assert.True(pauseBox().isActive());

			Frames.click(pauseBox().getChildByName<NIButton>("ReplayButton"));
			// Replay asks first: exactly one confirmation window must exist, and the level stays
			// alive until its ActionButton is pressed.
			ConfirmationWindowMesh question = GameContext.windowManager.getWindows().OfType<ConfirmationWindowMesh>().Single();
			Assert.True(first.isAlive());
			Frames.click(question.getChildByName<NIButton>("ActionButton"));
			// The old level must be dead before a RescueTeamLevel counts, or the check could match
			// the old level.
			Frames.until(() => !first.isAlive() && LevelObject.getLevelObject() is RescueTeamLevel);
			Assert.Equal(5, LevelObject.getLevelObject().getLevelNum());
			Assert.False(pauseBox().isActive());
		}

		[Fact]
		public void ThePauseButtonHoldsTheLevelWhereItStandsUntilContinue()
		{
			Frames.start();
			EELevelObject level = Frames.play(7);
			click(named(level, "helipad"));
			click(named(level, "hiker"));
			EngineHost.step(10);
			Frames.click(GameObject.Find("pause_btn").transform);
			// Taken after the pause click, so 100 paused frames must leave this position
			// unchanged, and 5 frames after Continue the heli must stand higher.
			Transform heli = view(EntityRegistry.getEntitiesWithName(Str.create("heli")).Single()).transform;
			Vector3 climbing = heli.position;
			EngineHost.step(100);
			Assert.Equal(climbing, heli.position);
			Frames.click(pauseBox().getChildByName<NIButton>("ContinueButton"));
			EngineHost.step(5);
			Assert.True(heli.position.y > climbing.y);

			// Level 4's cabin freezes 100 frames after its click: 20 before the pause, the other 80 after it.
			level = Frames.play(4);
			// Searched on each call, because the popup only exists once the level fails; Find
			// gives null until then.
			System.Func<UIWindowBaseObject> failed = () => GameContext.windowManager.getWindows().Find(window => window.name == "LevelFailedPopup");
			click(named(level, "cabin"));
			EngineHost.step(20);
			Frames.click(GameObject.Find("pause_btn").transform);
			// 200 paused frames exceed the 80 that remain, so no popup here shows that the timer
			// stood still.
			EngineHost.step(200);
			Assert.Null(failed());
			Frames.click(pauseBox().getChildByName<NIButton>("ContinueButton"));
			Assert.InRange(Frames.until(() => failed() != null), 75, 80);
		}

		[Fact]
		public void FastAndSlowWinsGiveTheirStarsThatTheWinPopupShowsAndItGoesOn()
		{
			Frames.start();
			// Starts from 10 shop points, so the +3 of a three-star first win reads as 13.
			GameContext.Preferences.setInt(player + "_SHOP_POINTS", 10);
			EELevelObject level = Frames.play(1);
			// Three stars take a minute, and a newbie gets three seconds more.
			Assert.Equal(63000f, level.getLevel3StarsTime());
			List<string> heard = actions();
			// The level is won here by setting money to 150; the popup then comes within
			// Frames.until's limit.
			GameContext.logicManager.getVariable(Str.create("money")).setValue(150f);
			LevelWinPopup popup = ((RescueTeamBootManager)GameContext.getGame()).myLevelWinPopup;
			Frames.until(() => popup.isActive());
			Assert.Contains("levelCompleted", heard);
			Assert.True(played("level_finish_joy_3") && played("win_window"));
			Assert.True(a.AppBootstrap.isGamePaused());
			Assert.Equal(3, GameContext.Preferences.getInt(player + "_STARS_LEVEL_1"));
			Assert.Equal(13, GameContext.Preferences.getInt(player + "_SHOP_POINTS"));
			Assert.True(GameContext.Preferences.getBool(player + "_COMPLETED_LEVEL_1", false));
			Assert.Equal(1, GameContext.Preferences.getInt(player + "_PLAY_TIMES_LEVEL_1"));
			int fastTime = GameContext.Preferences.getInt(player + "_BEST_TIME_LEVEL_1");
			// A win right after the start stores a best time between 1 and 1000, which the popup
			// shows as 0:00.
			Assert.InRange(fastTime, 1, 1000);
			Assert.True(Frames.shows("Stars: 3") && Frames.shows("Time: 0:00") && Frames.shows("Best time: 0:00") && Frames.shows("Shop points: +3"));

			Frames.click(popup.getChildByName<NIButton>("replay_btn"));
			Frames.until(() => !level.isAlive() && LevelObject.getLevelObject() is RescueTeamLevel);
			Assert.False(popup.isActive());
			level = Frames.begin(LevelObject.getLevelObject());
			// 64 s: past three stars, within two.
			EngineHost.step(3200);
			GameContext.logicManager.getVariable(Str.create("money")).setValue(150f);
			Frames.until(() => popup.isActive());
			Assert.True(played("level_finish_joy_2"));
			// A slower win keeps the better record: the stars stay 3, no shop points are added,
			// the best time is unchanged, and only the play count rises to 2.
			Assert.Equal(3, GameContext.Preferences.getInt(player + "_STARS_LEVEL_1"));
			Assert.Equal(13, GameContext.Preferences.getInt(player + "_SHOP_POINTS"));
			Assert.Equal(2, GameContext.Preferences.getInt(player + "_PLAY_TIMES_LEVEL_1"));
			Assert.Equal(fastTime, GameContext.Preferences.getInt(player + "_BEST_TIME_LEVEL_1"));
			Assert.True(Frames.shows("Stars: 2") && Frames.shows("Time: 1:04") && Frames.shows("Best time: 0:00") && Frames.shows("Shop points: +0"));

			Frames.click(popup.getChildByName<NIButton>("next_btn"));
			Frames.until(() => !level.isAlive() && LevelObject.getLevelObject() is RescueTeamLevel);
			Assert.Equal(2, LevelObject.getLevelObject().getLevelNum());
		}

		[Fact]
		public void TheVillageIsWonByClearingTheTreeAndSendingAWorkerToTheWell()
		{
			Frames.start();
			EELevelObject level = Frames.play(2);
			GameEntity tree = named(level, "tree");
			GameEntity well = named(level, "well");
			// The tree stands on the way: the well's order is refused until it is cut down.
			click(well);
			Assert.False(UnitWorkQueue.isEntityMarked(well));
			click(tree);
			// Allows 1000 frames, twice the default 500, for the tree to be cut and its view
			// hidden.
			Frames.until(() => !view(tree).gameObject.activeSelf, 1000);
			click(well);
			// With the tree gone, the same click on the well is now accepted and marked.
			Assert.True(UnitWorkQueue.isEntityMarked(well));
			LevelWinPopup popup = ((RescueTeamBootManager)GameContext.getGame()).myLevelWinPopup;
			Frames.until(() => popup.isActive(), 1000);
			Assert.Equal("Level complete!", popup.getChildByName<ni.game.based.text.TextObjectTMP>("title").GetComponent<TextMesh>().text);
		}

		[Fact]
		public void EachLoadResetsTheSpeedsAndAppliesTheBoughtJobSpeeds()
		{
			Frames.start();
			// A leftover run coefficient of 2 must be reset to 1 by the load; shop item 9 sets
			// only the fireman job speed, to GameConfig.ShopItem9Coeff().
			RescueTeamLevel.myWorkerRunSpeedCoeff = 2f;
			GameContext.Preferences.setBool(player + "_SHOP_ITEM_PURCHASED_9", true);
			Frames.play(5);
			Assert.Equal(1f, RescueTeamLevel.myWorkerRunSpeedCoeff);
			Assert.Equal(GameConfig.ShopItem9Coeff(), RescueTeamLevel.myFiremanJobSpeedCoeff);
			Assert.Equal(1f, RescueTeamLevel.myMedicJobSpeedCoeff);
		}

		[Fact]
		public void ProducedResourcesGoToTheirVariables()
		{
			Frames.start();
			Frames.play(5);
			GameContext.eventBus.fireEvent(new ResourceProducedEvent(Str.create("wood"), 3f));
			// An event for a name with no variable must pass without throwing; only wood is
			// checked, at 3.
			GameContext.eventBus.fireEvent(new ResourceProducedEvent(Str.create("nothing"), 3f));
			Assert.Equal(3f, variable("wood"));
		}

		[Fact]
		public void WithHintsOffTheTutorialScriptEndsAtOnce()
		{
			Frames.start();
			GameContext.Preferences.setBool("CURRENT_HINT_CHECKBOX_STATE", false);
			GameContext.logicManager.getVariable(SystemStrings.str_IsTutorialActive).setValue(1f);
			// The finally re-enables tutorial scripts even when an assert fails, so their disabled
			// state does not carry into other tests.
			try
			{
				Frames.play(8);
				Assert.False(ManuscriptEngine.isEnabledScriptsForType(SystemStrings.str_tutorial));
				Assert.Equal(0f, variable("IsTutorialActive"));
				Assert.Null(GameObject.Find("FaceTutorialBox (1)"));
			}
			finally
			{
				ManuscriptEngine.enableScriptsForType(SystemStrings.str_tutorial, true);
			}
		}

		[Fact]
		public void TheHeroesBaseLightsUpAndFadesAway()
		{
			Frames.start();
			EELevelObject level = Frames.play(8);
			GameObject selector = null;
			// The assignment inside the condition keeps the found selector; 210 frames later (4.2
			// s at 20 ms a frame), it must be hidden.
			Frames.until(() => (selector = GameObject.Find("effectsphere1rotate")) != null && selector.activeSelf);
			Assert.Equal(view(named(level, "herobase")).transform.position.x, selector.transform.position.x);
			EngineHost.step(210);
			Assert.False(selector.activeSelf);
		}

		[Fact]
		public void ACompletedTaskCountsForTheAchievementsAndSoundsAndTheLastOneWinsTheLevel()
		{
			Frames.start();
			EELevelObject level = Frames.play(8);
			click(named(level, "foodbasket"));
			EngineHost.step();
			// One step after the click, the achievement counter variable stands at 1.
			Assert.Equal(1f, variable("global.taskHealPersonCompleted.incremented.counter"));
			Assert.True(played("task_completed"));
			// Level 8 has no levelCompleted trigger: its one task, done, wins it.
			Frames.until(() => ((RescueTeamBootManager)GameContext.getGame()).myLevelWinPopup.isActive());
		}

		[Fact]
		public void SoundsTellOfBlockedPathsWorkersGoingOutAndDangers()
		{
			Frames.start();
			EELevelObject level = Frames.play(8);
			Assert.False(played("snake"));
			// After 1250 frames (25 s at 20 ms a frame), the snake sound must have played.
			EngineHost.step(1250);
			Assert.True(played("snake"));

			level = Frames.play(5);
			click(named(level, "woodpile"));
			Assert.True(played("worker_out"));
			// Fired by hand rather than by waiting for a real build.
			GameContext.eventBus.fireEvent(new HouseBuildReadyEvent(named(level, "woodpile")));
			Assert.True(played("building_ready"));

			level = Frames.play(2);
			click(named(level, "well"));
			Assert.True(played("path_blocked"));
		}
	}
}
