/*
 * Drives the pause box, the level guide and the biography window through Frames clicks and
 * EngineHost steps, and checks their texts, layout, paging and the events they raise. record()
 * registers listeners that append a short string for each pause-window, popup-toggle and action
 * event to myEvents, and stopRecording() unlistens them, so the assertions compare the ordered
 * strings heard between those two calls. fog() looks up the live fog window that appears under the
 * paused and guide windows. Each test starts the engine itself before it loads a level or opens a
 * window.
 */
using System.Collections.Generic;
using System.Linq;
using App.Settings;
using ni.animation.mesh;
using ni.camera;
using ni.events;
using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using ni.game.gameresources.events;
using ni.manuscript;
using ni.ui;
using ni.utils.str;
using rescueteam.ui;
using rescueteam.ui.extra;
using UnityEngine;
using Xunit;
using static Program.Tests.Frames;

namespace Program.Tests
{
	public class WindowTests
	{
		/// <summary>
		/// Ordered log of heard events. A popup toggle is logged with the paused state read when
		/// its listener runs, not with the toggle's own value.
		/// </summary>
		private readonly List<string> myEvents = new List<string>();
		/// <summary>
		/// Holders returned by registerListener, kept so that stopRecording can unlisten each one.
		/// </summary>
		private readonly List<IListenerHolder> myHolders = new List<IListenerHolder>();

		private void record()
		{
			myHolders.Add(GameContext.eventBus.registerListener<PauseWindowEvent>(evt => myEvents.Add("PauseWindowEvent " + evt.isOpen)));
			// "PopupToggleEvent True" therefore means the game was already paused by the time the
			// toggle was heard.
			myHolders.Add(GameContext.eventBus.registerListener<PopupToggleEvent>(evt => myEvents.Add("PopupToggleEvent " + a.AppBootstrap.isGamePaused())));
			myHolders.Add(GameContext.eventBus.registerListener<ActionEvent>(evt => myEvents.Add(evt.ACTION)));
		}

		private void stopRecording()
		{
			myHolders.ForEach(holder => holder.unlisten());
		}

		private static BaseObject fog()
		{
			// SingleOrDefault gives null when no live fog window exists and throws if two live
			// windows share that name.
			return GameContext.windowManager.getWindows().SingleOrDefault(window => window.name == "fog" && window.isAlive());
		}

		[Fact]
		public void PauseWindowPausesTheGameOverAFogUntilContinue()
		{
			Frames.start();
			Frames.loadLevel("Data/Levels/level003");
			UIWindowPauseObject pause = pauseBox();
			Assert.Equal("PauseGameBoxStandard", pause.name);
			Assert.False(pause.isActive());
			// Set by a job scheduled with delay 0 on the gameplay job manager; it must stay false
			// while the game is paused and turn true after Continue.
			bool levelJobRan = false;
			record();

			GameContext.eventBus.fireEvent(new ActionEvent("PAUSE_GAME"));
			GameContext.gameplayJobManager.schedule(0, () => levelJobRan = true, "levelJob");
			EngineHost.step(3);
			// Expected order after three steps: the toggle (already paused), then the pause window
			// opening, then the PAUSE_GAME action as logged by the action listener.
			Assert.Equal(new[] { "PopupToggleEvent True", "PauseWindowEvent True", "PAUSE_GAME" }, myEvents);
			Assert.True(a.AppBootstrap.isGamePaused());
			Assert.False(levelJobRan);
			Assert.True(pause.isActive());
			Assert.Contains(pause, GameContext.windowManager.getWindows());
			float fogZ = fog().transform.position.z;
			// Depth order: the pause box has the smallest z, the fog lies between it and the level
			// object.
			Assert.True(pause.transform.position.z < fogZ && fogZ < LevelObject.getLevelObject().transform.position.z);

			// MenuButton only raises the map action; a confirmation window opens, and Cancel
			// closes it while the level stays loaded.
			Frames.click(pause.getChildByName<NIButton>("MenuButton"));
			Assert.Equal("GOTO_MAP_WITH_CONFIRMATION", myEvents.Last());
			ConfirmationWindowMesh question = GameContext.windowManager.getWindows().OfType<ConfirmationWindowMesh>().Single();
			Assert.Equal("Go to the map?", text(question, "FirstText"));
			Frames.click(question.getChildByName<NIButton>("CancelButton"));
			Assert.False(question.isAlive());
			// Cleared so that the next assertion sees only what Continue raises.
			myEvents.Clear();
			Frames.click(pause.getChildByName<NIButton>("ContinueButton"));
			// Continue raises the toggle at once, with the game already unpaused; the close event
			// for the pause window only comes after one more step.
			Assert.Equal(new[] { "PopupToggleEvent False" }, myEvents);
			EngineHost.step();
			stopRecording();
			Assert.Equal(new[] { "PopupToggleEvent False", "PauseWindowEvent False" }, myEvents);
			Assert.False(pause.isActive());
			Assert.Null(fog());
			Assert.True(levelJobRan);
		}

		[Fact]
		public void PauseWindowOpensTheGuideOfItsLevelAndUnloadingTheLevelUnpauses()
		{
			// The flags scope wraps only start(), so collector mode is chosen at start and gives
			// the "PauseGameBoxCollector" pause box.
			using (Frames.flags("{\"levelsCollectorMode\": true}"))
				Frames.start();
			Frames.loadLevel("Data/Levels/level002");
			UIWindowPauseObject pause = pauseBox();
			Assert.Equal("PauseGameBoxCollector", pause.name);
			GameContext.eventBus.fireEvent(new ActionEvent("PAUSE_GAME"));
			EngineHost.step();

			Frames.click(pause.getChildByName<NIButton>("GuideButton"));
			LevelGuideWindow guide = GameContext.windowManager.getWindows().OfType<LevelGuideWindow>().Single();
			Assert.Equal("ExtraBoxLevelGuideOnLevel", guide.name);
			Assert.Equal("Guide to level 2", text(guide, "levelGuideLabel"));
			// The guide sits in front of the pause box, and the game stays paused under it.
			Assert.True(guide.transform.position.z < pause.transform.position.z);
			Assert.True(a.AppBootstrap.isGamePaused());

			record();
			Frames.load("Data/Levels/level001");
			stopRecording();
			// The pause box goes with the level and the game goes on, until the next level starts paused.
			Assert.False(pause.isActive());
			Assert.Null(fog());
			// Only the unload action and the popup toggles are compared; the other action strings
			// heard while loading are filtered out.
			Assert.Equal(new[] { "beforeLevelUnLoaded", "PopupToggleEvent False", "PopupToggleEvent True" }, myEvents.Where(evt => evt.StartsWith("PopupToggle") || evt == "beforeLevelUnLoaded"));
		}

		[Fact]
		public void LevelGuideShowsTheSavedStarsTimesAndStartResourcesAndPages()
		{
			Frames.start();
			string player = GameContext.getCurrentPlayerName().String;
			// Stats are stored under keys prefixed by the current player's name, then saved and
			// reloaded before the guide reads them. 75500 ms is 75.5 s, which the guide shows as
			// "1:15".
			GameContext.Preferences.setInt(player + "_STARS_LEVEL_2", 2);
			GameContext.Preferences.setInt(player + "_BEST_TIME_LEVEL_2", 75500);
			GameContext.Preferences.save(false);
			GameContext.Preferences.load();

			LevelGuideWindow guide = LevelGuideWindow.openWindow();
			guide.setup(2);
			EngineHost.step(10);
			Assert.Equal("Guide to level 2", text(guide, "levelGuideLabel"));
			Assert.Equal("Level 2", text(guide, "secondTitleText"));
			// Two saved stars: Star0 and Star1 are shown, Star2 is not.
			Assert.Equal(new[] { true, true, false }, Enumerable.Range(0, 3).Select(i => guide.getChildByName<MeshAnimatorObject>("Star" + i).isActiveAndEnabled));
			Assert.Equal("2:00", text(guide, "3starsTime"));
			Assert.Equal("1:15", text(guide, "yourTime"));
			Assert.Equal("Clear the tree from the path, then send a worker to the well.", text(guide, "guide_txt"));
			// Level 2 starts with 20 of resource 1 (the wood icon) and 0 of the other four.
			Assert.Equal(new[] { "0", "20", "0", "0", "0" }, Enumerable.Range(0, 5).Select(i => text(guide, "resourceText" + i)));
			Assert.Equal("sourcesicowood", guide.getChildByName<MeshAnimatorObject>("resourceIcon1").myMeshAnimator.name);
			Assert.Equal("extraguide2", guide.getChildByName<MeshAnimatorObject>("LevelLogo").myMeshAnimator.name);
			Assert.Equal(LayerMask.NameToLayer("SlideArea"), guide.getChildByName<MeshAnimatorObject>("LevelLogo").myMeshAnimator.gameObject.layer);
			// The back button sits 1.6 units right of the camera's left edge, compared to 2
			// decimals.
			Assert.Equal(CameraUtils.getMinX() + 1.6f, guide.getChildByName<NIButton>("BackButton").transform.localPosition.x, 2);

			NIButton left = guide.getChildByName<NIButton>("LeftButton");
			NIButton right = guide.getChildByName<NIButton>("RightButton");
			// Right is disabled on level 2. After level 1 is marked completed and setup(1) is run
			// again, Right leads back to level 2.
			Assert.False(right.enabled);
			Frames.click(left);
			Assert.Equal("Guide to level 1", text(guide, "levelGuideLabel"));
			Assert.Equal("100", text(guide, "resourceText0"));
			// Level 1 has one page in the slide area, and with level 1 not yet completed both
			// arrows are disabled.
			Assert.Single(guide.getChildByName<NISlideArea>("LevelGuideSlideArea").getChildren().Single().getChildren());
			Assert.False(left.enabled);
			Assert.False(right.enabled);
			GameContext.Preferences.setBool(player + "_COMPLETED_LEVEL_1", true);
			guide.setup(1);
			Frames.click(right);
			Assert.Equal("Guide to level 2", text(guide, "levelGuideLabel"));

			// Back closes the guide, and no fog window remains afterwards.
			Frames.click(guide.getChildByName<NIButton>("BackButton"));
			Assert.False(guide.isAlive());
			Assert.Null(fog());
		}

		[Fact]
		public void LevelGuideHidesTheTimesWhenTheyAreNotShown()
		{
			Frames.start();
			using (Frames.flags("{\"showLevelTimes\": false}"))
			{
				LevelGuideWindow guide = LevelGuideWindow.openWindow(true);
				// openWindow(true) with setup(3, true) gives the extra-level guide; with
				// showLevelTimes off, all four time labels and values must be inactive.
				guide.setup(3, true);
				Assert.Equal("Guide to extra level 3", text(guide, "levelGuideLabel"));
				Assert.All(new[] { "3starsTimeLabel", "3starsTime", "yourTimeLabel", "yourTime" }, child => Assert.False(guide.getChildByName<TextObjectTMP>(child).isActiveAndEnabled));
			}
		}

		[Fact]
		public void BiographyWindowStacksTextsTurnsMarkersIntoStarsAndPages()
		{
			Frames.start();
			// Opened over a fog as a System window, then set to the first biography index.
			PersonBiographyWindow window = GameContext.windowManager.openWindowWithFog<PersonBiographyWindow>(Str.create("Data/Windows/ExtraBoxPersonBiography"), WindowType.System);
			window.setup(GameConfig.PersonBiographyMinIndex());
			Assert.Equal("Anna", text(window, "secondTitleText"));
			Assert.Equal("Network profile", text(window, "leftDataText"));
			Assert.Equal(GameConfig.GetInt("biographyFriends1").ToString(), text(window, "friendsCountText"));
			Assert.Equal("achieve_icon_2_1", window.getChildByName<MeshAnimatorObject>("achieveIcon2").myMeshAnimator.name);
			// The lines of a text block are joined with "\n", and trailing spaces are kept.
			Assert.Equal("Climbing \nFirst aid ", text(window, "textBlock4"));
			BaseObject stars = window.getChildByName<DisplayObject>("starsHolder1");
			// Stars are laid out three per row, 0.31 apart across and 0.33 per row down, so five
			// stars give a row of 3 and a row of 2.
			Assert.Equal(new[] { "0 0", "0.31 0", "0.62 0", "0 -0.33", "0.31 -0.33" }, stars.getChildren().Select(star => star.transform.localPosition.x.ToString("0.##") + " " + star.transform.localPosition.y.ToString("0.##")));
			// The star holder starts 0.5 after the last line "First aid ", measured with a fixed
			// character width: 10 × CharWidth + 0.5.
			Assert.Equal("First aid ".Length * TextObjectTMP.CharWidth + 0.5f, stars.transform.localPosition.x, 3);
			TextObjectTMP title1 = window.getChildByName<TextObjectTMP>("title1");
			// Each stacked block sits one line height plus a 0.33 gap below the block above it,
			// here below -2; textBlock3 does the same below -2.63.
			Assert.Equal(-2f - TextObjectTMP.LineHeight - 0.33f, title1.transform.localPosition.y, 3);
			Assert.Equal(-2.63f - TextObjectTMP.LineHeight - 0.33f, window.getChildByName<TextObjectTMP>("textBlock3").transform.localPosition.y, 3);

			NIButton left = window.getChildByName<NIButton>("LeftButton");
			NIButton right = window.getChildByName<NIButton>("RightButton");
			Assert.False(left.enabled);
			Frames.click(right);
			Assert.Equal("Boris", text(window, "secondTitleText"));
			Assert.Equal(4, window.getChildByName<DisplayObject>("starsHolder1").getChildren().Count);
			// Together with the earlier click this makes PersonBiographyMaxIndex() − 1 clicks in
			// all. With a minimum index of 1 and a maximum of 5 that is 1 + 3 = 4 clicks, from
			// person 1 to person 5.
			for (int i = 2; i < GameConfig.PersonBiographyMaxIndex(); i++)
				Frames.click(right);
			Assert.Equal("Greta", text(window, "secondTitleText"));
			Assert.False(right.enabled);
			Assert.True(left.enabled);
		}
	}
}
