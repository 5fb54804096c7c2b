/*
 * Drives the main menu through the simulated engine: it opens each box by its button, checks
 * texts, and reads the preferences and global variables the menus write. boot restarts the app on
 * a given data folder, so saved preferences and profiles are read back as on a second start.
 * bootWithFlags swaps in feature flags for the whole boot, and each test that uses it gives them
 * back in a finally block. Player preferences carry a slot prefix such as newbie, expert or relax.
 */
using System;
using System.IO;
using System.Linq;
using App.Settings;
using ni.animation.mesh;
using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using ni.game.gameresources.events;
using ni.game.logic;
using ni.manuscript;
using ni.ui;
using ni.utils.str;
using rescueteam;
using rescueteam.ui;
using rescueteam.ui.extra;
using UnityEngine;
using Xunit;
using static Program.Tests.Frames;

namespace Program.Tests
{
	/// <summary>The main menu's screens and boxes: the shop, the maps, the players, the options and the named shortcuts.</summary>
	public class MenuTests
	{
		/// <summary>
		/// The one open window of type T that is still alive. Closed windows are filtered out, and
		/// more than one live window fails the test.
		/// </summary>
		private static T window<T>() where T : UIWindowBaseObject
		{
			return GameContext.windowManager.getWindows().OfType<T>().Single(open => open.isAlive());
		}

		/// <summary>Presses the button of the main menu (or the window) and gives the box of the type it opened.</summary>
		private static T open<T>(string button, BaseObject from = null) where T : UIWindowBaseObject
		{
			// Without from, the button is looked up on the current screen.
			Frames.click((from ?? screen()).getChildByName<NIButton>(button));
			return window<T>();
		}

		private static void close(UIWindowBaseObject box)
		{
			// The box must no longer be alive right after the click.
			Frames.click(box.getChildByName<NIButton>("BackButton"));
			Assert.False(box.isAlive());
		}

		/// <summary>Types the text key by key (capitals with shift), one frame down and one up for each.</summary>
		private static void type(string typed)
		{
			// Each letter maps to the KeyCode of the same name after upper-casing, and a newline
			// presses Return. Shift is released after each key.
			foreach (char letter in typed)
			{
				bool capital = char.IsUpper(letter);
				KeyCode key = letter == '\n' ? KeyCode.Return : (KeyCode)Enum.Parse(typeof(KeyCode), char.ToUpper(letter).ToString());
				EngineHost.setKey(KeyCode.LeftShift, capital);
				EngineHost.setKey(key, true);
				EngineHost.step();
				EngineHost.setKey(key, false);
				EngineHost.setKey(KeyCode.LeftShift, false);
				EngineHost.step();
			}
		}

		/// <summary>Boots as Frames.start does, but with the saved files of the folder (a second boot of the same player's machine).</summary>
		private static void boot(string folder)
		{
			// The engine and context are reset and the game unpaused before the data path is set,
			// so the new boot reads that folder. The boot object survives scene loads, and the
			// method returns once a window (the menu) has loaded.
			EngineHost.reset();
			GameContext.reset();
			a.AppBootstrap.setGamePaused(false);
			Application.persistentDataPath = folder;
			bool menuLoaded = false;
			GameContext.eventBus.registerListener<UIWindowLoadedEvent>(evt => menuLoaded = true);
			GameObject bootObject = new GameObject("Boot");
			UnityEngine.Object.DontDestroyOnLoad(bootObject);
			bootObject.AddComponent<RescueTeamBootManager>();
			Frames.until(() => menuLoaded);
		}

		/// <summary>Boots with these feature flags in place of the shipped ones; they stay until the test gives them back.</summary>
		private static IDisposable bootWithFlags(string flags)
		{
			// The flags are set before Frames.start so the boot already reads them.
			IDisposable inPlace = Frames.flags(flags);
			Frames.start();
			return inPlace;
		}

		private static void giveFlagsBack(IDisposable flags)
		{
			// Called in finally blocks, so the flags are restored and the logger turned back on
			// even when an assertion fails.
			flags.Dispose();
			Debug.unityLogger.logEnabled = true;
		}

		private static float global(string name)
		{
			// Reads a global variable, as opposed to a level variable, as a float; used for
			// counters and coefficients that outlive a level.
			return ni.utils.math.TypeConvert.asFloat(GameContext.GlobalVariables.getVariable(Str.create(name)).getValue());
		}

		[Fact]
		public void BuyingTakesThePointsOnlyWhenTheyCoverTheCostAndTheItemWorksInTheNextLevel()
		{
			Frames.start();
			// The starting player uses the newbie slot, so its points are stored under that
			// prefix.
			GameContext.Preferences.setInt("newbie_SHOP_POINTS", 250);
			ShopWindow shop = open<ShopWindow>("shop_btn");
			Assert.Equal("250", text(shop, "ShopPointsText"));
			Assert.Equal(new[] { "Running shoes", "Hand cart", "Tool belt", "Warm blankets" }, Enumerable.Range(0, 4).Select(i => text(shop, "item_name" + i)));
			Assert.Equal("200", text(shop, "item_cost1"));
			NIButton buyShoes = shop.getChildByName<NIButton>("purchase_button0");
			NIButton buyCart = shop.getChildByName<NIButton>("purchase_button1");
			Assert.False(shop.getChildByName<NIButton>("purchase_button2").enabled);

			// The cart costs 200, taking 250 to 50. The 60 frames let the purchase finish before
			// the checks.
			Frames.click(buyCart);
			EngineHost.step(60);
			Assert.Equal("50", text(shop, "ShopPointsText"));
			Assert.Contains(GameObject.Find("Sounds").GetComponents<AudioSource>(), source => source.clip.name == "achiev_recieved");
			Assert.False(buyCart.isActiveAndEnabled);
			Assert.True(shop.getChildByName<TextObjectTMP>("purchased_text1").isActiveAndEnabled);
			Assert.Equal(1f, global("global.shop1.purchase.counter"));
			// Loading the preferences back shows that the points and the purchase were saved, not
			// only held in memory.
			GameContext.Preferences.load();
			Assert.Equal(50, GameContext.Preferences.getInt("newbie_SHOP_POINTS"));
			Assert.True(GameContext.Preferences.getBool("newbie_SHOP_ITEM_PURCHASED_1"));

			// 50 points do not buy the shoes: the button is off and a click changes nothing.
			Assert.False(buyShoes.enabled);
			Frames.click(buyShoes);
			Assert.Equal("50", text(shop, "ShopPointsText"));
			Assert.Equal(50, GameContext.Preferences.getInt("newbie_SHOP_POINTS"));
			Assert.False(GameContext.Preferences.getBool("newbie_SHOP_ITEM_PURCHASED_0"));
			Assert.Equal(0f, global("global.shop0.purchase.counter"));

			// The tabs turn the pages; the selected tab's back stays where it belongs, however often it is chosen.
			Frames.click(shop.getChildByName<NIButton>("tab_button1"));
			Assert.Equal("Fire hose", text(shop, "item_name0"));
			Assert.False(shop.getChildByName<NIButton>("tab_button1").isActiveAndEnabled);
			Frames.click(shop.getChildByName<NIButton>("tab_button0"));
			Assert.Equal("Running shoes", text(shop, "item_name0"));
			Assert.Equal(-6.21f, shop.getChildByName<MeshAnimatorObject>("back_tab0").transform.position.x, 3);

			Frames.play(1);
			// In level 1, the global work time is 4000 scaled by item 1's coefficient, compared to
			// the nearest whole unit.
			Assert.Equal(4000 * GameConfig.ShopItem1Coeff(), global("workTimeForWorkerBuild4k"), 0);
		}

		[Fact]
		public void EachBoxOfTheMainMenuOpensAndClosesAndTheOptionsAreReadBackAfterANewBoot()
		{
			Frames.start();
			// Each of the seven boxes is opened and then closed with its back button. The newest
			// window not named fog is taken as the one just opened.
			foreach (string button in new[] { "shop_btn", "achieves_btn", "evidence_btn", "criminal_tags_btn", "extra_btn", "authors_btn", "change_player_btn" })
			{
				Frames.click(screen().getChildByName<NIButton>(button));
				close(GameContext.windowManager.getWindows().Last(open => open.name != "fog"));
			}
			RescueTeamOptionsWindow options = open<RescueTeamOptionsWindow>("options_btn");
			Assert.Equal("On", text(options, "HintsState"));
			Frames.click(options.getChildByName<NIButton>("HintsCheckbox"));
			Frames.click(options.getChildByName<NIButton>("CursorCheckbox"));
			Assert.Equal("Off", text(options, "HintsState"));
			Assert.Equal("Off", text(options, "CursorState"));
			// Turning hints off also turns off tutorial scripts.
			Assert.False(ManuscriptEngine.isEnabledScriptsForType(SystemStrings.str_tutorial));
			close(options);

			// A reboot on the same data folder reads the options back: tutorial scripts stay off
			// and both states still read Off.
			boot(Application.persistentDataPath);
			Assert.False(ManuscriptEngine.isEnabledScriptsForType(SystemStrings.str_tutorial));
			options = open<RescueTeamOptionsWindow>("options_btn");
			Assert.Equal("Off", text(options, "HintsState"));
			Assert.Equal("Off", text(options, "CursorState"));
			Frames.click(options.getChildByName<NIButton>("HintsCheckbox"));
			Assert.Equal("On", text(options, "HintsState"));
			Assert.True(GameContext.Preferences.getBool("CURRENT_HINT_CHECKBOX_STATE"));
		}

		[Fact]
		public void TheBoxesShowWhatThePlayerHasFound()
		{
			Frames.start();
			// Found flags are indexed from 0. Found evidence 1 therefore shows as the second
			// entry, Evidence 2, and found tag 2 is item2, Tag 3.
			GameContext.Preferences.setBool("newbie_EVIDENCE_FOUND_1", true);
			GameContext.Preferences.setBool("newbie_CRIMINAL_TAG_FOUND_2", true);
			ni.game.achievements.AchieveManager.setAchieveCompleted("achieve2", true);

			AchievesWindow achieves = open<AchievesWindow>("achieves_btn");
			// The second achievement, achieve2, is the one marked completed.
			Assert.Equal(new[] { "First purchase Not yet", "Three stars Completed" }, achieves.getChildByName<NISlideArea>("AchievesSlideArea").getChildren().Single().getChildren().Select(row => text(row, "NameText") + " " + text(row, "StateText")));
			close(achieves);
			EvidenceWindow evidence = open<EvidenceWindow>("evidence_btn");
			Assert.Equal(new[] { "?", "Evidence 2", "?" }, Enumerable.Range(0, 3).Select(i => text(evidence.getChildByName<UIWindowBaseObject>("item" + i), "NameText")));
			// The slide area's single page holds one row for each evidence of the configured
			// count.
			Assert.Equal(GameConfig.EvidencesAmount(), evidence.getChildByName<NISlideArea>("EvidenceSlideArea").getChildren().Single().getChildren().Count);
			close(evidence);

			// A found tag is new the first time it is shown only.
			for (int visit = 0; visit < 2; visit++)
			{
				CriminalTagsWindow tags = open<CriminalTagsWindow>("criminal_tags_btn");
				UIWindowBaseObject found = tags.getChildByName<UIWindowBaseObject>("item2");
				Assert.Equal("Tag 3", text(found, "NameText"));
				Assert.Equal(visit == 0, found.getChildByName<TextObjectTMP>("NewText").isActiveAndEnabled);
				Assert.False(tags.getChildByName<UIWindowBaseObject>("item1").getChildByName<TextObjectTMP>("NewText").isActiveAndEnabled);
				close(tags);
			}

			ExtraBoxWindow extra = open<ExtraBoxWindow>("extra_btn");
			Assert.Equal("ExtraBox", extra.name);
			LevelGuideWindow guide = open<LevelGuideWindow>("LevelGuideButton", extra);
			Assert.Equal("Guide to level 1", text(guide, "levelGuideLabel"));
			close(guide);
			PersonBiographyWindow biography = open<PersonBiographyWindow>("BiographyButton", extra);
			Assert.Equal("Anna", text(biography, "secondTitleText"));
			close(biography);
			// Opening and closing the guide and the biography leaves the extra box open.
			Assert.True(extra.isActive());
		}

		[Fact]
		public void TheExtraMapPlaysItsBriefingOnceAndTheMapAskedForWithConfirmationIsTheOneLastEntered()
		{
			Frames.start();
			Frames.click(screen().getChildByName<NIButton>("extra_map_btn"));
			Frames.until(() => GameContext.windowManager.getWindows().Any(open => open.name == "ComicsFrame"));
			UIWindowBaseObject comic = GameContext.windowManager.getWindows().Single(open => open.name == "ComicsFrame");
			Frames.click(comic.getChildByName<NIButton>("NextButton"));
			EngineHost.step(10);
			// After one Next the comic is still open and the played flag is unset. The second Next
			// ends it and sets the flag.
			Assert.True(comic.isAlive());
			Assert.False(GameContext.Preferences.getBool("EXTRA_MAP_COMICS_PLAYED"));
			Frames.click(comic.getChildByName<NIButton>("NextButton"));
			Frames.until(() => screen() != null && screen().getChildByName<TextObjectTMP>("title") != null);
			Assert.Equal("Extra map", text(screen(), "title"));
			Assert.True(GameContext.Preferences.getBool("EXTRA_MAP_COMICS_PLAYED"));
			// How the extra map was entered is saved; the confirmed trip to the map later leads
			// back to this same map.
			Assert.Equal("GOTO_EXTRA_MAP_FROM_LOBBY", GameContext.Preferences.getString("LAST_MAP_ENTER_ACTION"));

			Assert.Equal("Map", text(press("map_btn"), "title"));
			Assert.Equal("Extra map", text(press("extra_map_btn"), "title"));
			// Going to the map and back to the extra map does not play the comic again.
			Assert.DoesNotContain(GameContext.windowManager.getWindows(), open => open.name == "ComicsFrame" && open.isAlive());

			Frames.play(1);
			LevelObject level = LevelObject.getLevelObject();
			// The action is fired directly on the event bus. The level stays alive for 30 frames
			// until the player confirms.
			GameContext.eventBus.fireEvent(new ActionEvent("GOTO_MAP_WITH_CONFIRMATION"));
			ConfirmationWindowMesh question = window<ConfirmationWindowMesh>();
			Assert.Equal("Go to the map?", text(question, "FirstText"));
			EngineHost.step(30);
			Assert.True(level.isAlive());
			Frames.click(question.getChildByName<NIButton>("ActionButton"));
			Frames.until(() => !level.isAlive() && screen() != null);
			Assert.Equal("Extra map", text(screen(), "title"));
		}

		[Fact]
		public void ChangingThePlayerChangesTheNamePointsStarsAndPurchasesShown()
		{
			Frames.start();
			// The newbie slot gets points, a purchase and three stars on level 1, so that
			// switching away from it and back is visible.
			GameContext.Preferences.setInt("newbie_SHOP_POINTS", 300);
			GameContext.Preferences.setBool("newbie_SHOP_ITEM_PURCHASED_0", true);
			GameContext.Preferences.setInt("newbie_STARS_LEVEL_1", 3);

			RescueTeamChangePlayerWindow players = open<RescueTeamChangePlayerWindow>("change_player_btn");
			open<CreatePlayerWindow>("NewPlayerButton", players);
			// Typing a name and a newline creates the player at once, and the new player takes the
			// expert slot.
			type("Bob\n");
			Assert.Equal("Bob", text(screen(), "UserNameText"));
			Assert.Equal("expert", GameContext.getCurrentPlayerName().String);
			// The global purchase counter follows the current slot: 0 for the new player, and 1
			// once the first player is back after the reboot.
			Assert.Equal(0f, global("global.shop0.purchase.counter"));
			ShopWindow shop = open<ShopWindow>("shop_btn");
			Assert.Equal("0", text(shop, "ShopPointsText"));
			Assert.False(shop.getChildByName<TextObjectTMP>("purchased_text0").isActiveAndEnabled);
			close(shop);
			ExtraBoxWindow extra = open<ExtraBoxWindow>("extra_btn");
			// The new player has no stars, so Star0 is off. The first player's three stars later
			// light Star2.
			Assert.False(open<LevelGuideWindow>("LevelGuideButton", extra).getChildByName<MeshAnimatorObject>("Star0").isActiveAndEnabled);
			close(window<LevelGuideWindow>());
			close(extra);

			players = open<RescueTeamChangePlayerWindow>("change_player_btn");
			BaseObject first = players.getChildByName<UIWindowBaseObject>("item0");
			Assert.Equal("Player", text(first, "NameText"));
			// The first player is item0 and the current new player is item1.
			Assert.True(players.getChildByName<UIWindowBaseObject>("item1").getChildByName<TextObjectTMP>("CurrentText").isActiveAndEnabled);
			Frames.click(first.getChildByName<NIButton>("PlayerButton"));
			Assert.False(players.isAlive());
			Assert.Equal("Player", text(screen(), "UserNameText"));
			// The player chosen last is the one a new start shows.
			boot(Application.persistentDataPath);
			Assert.Equal("Player", text(screen(), "UserNameText"));
			Assert.Equal(1f, global("global.shop0.purchase.counter"));
			shop = open<ShopWindow>("shop_btn");
			Assert.Equal("300", text(shop, "ShopPointsText"));
			Assert.True(shop.getChildByName<TextObjectTMP>("purchased_text0").isActiveAndEnabled);
			close(shop);
			extra = open<ExtraBoxWindow>("extra_btn");
			Assert.True(open<LevelGuideWindow>("LevelGuideButton", extra).getChildByName<MeshAnimatorObject>("Star2").isActiveAndEnabled);
		}

		[Fact]
		public void WithNoPlayersTheCreatePlayerWindowMakesOneFromTheTypedName()
		{
			// A fresh folder whose profiles list is empty, so the boot finds no player and opens
			// the create window.
			string folder = Path.Combine(Path.GetTempPath(), "ProgramTests", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			File.WriteAllText(Path.Combine(folder, "profiles.txt"), "{\"current\": 0, \"profiles\": []}");
			boot(folder);
			Assert.Equal("", text(screen(), "UserNameText"));
			Frames.until(() => GameContext.windowManager.getWindows().OfType<CreatePlayerWindow>().Any());
			CreatePlayerWindow create = window<CreatePlayerWindow>();
			type("Annx");
			// Backspace removes the last typed letter, and one more letter is typed in its place.
			EngineHost.setKey(KeyCode.Backspace, true);
			EngineHost.step();
			EngineHost.setKey(KeyCode.Backspace, false);
			type("a");
			Assert.Equal("Anna", text(create, "NameText"));
			Frames.click(create.getChildByName<NIButton>("OkButton"));
			Assert.False(create.isAlive());
			Assert.Equal("Anna", text(screen(), "UserNameText"));
			// The first player created takes the newbie slot and is written to profiles.txt.
			Assert.Equal("newbie", GameContext.getCurrentPlayerName().String);
			Assert.Contains("Anna", File.ReadAllText(Path.Combine(folder, "profiles.txt")));
		}

		[Fact]
		public void TheExtraBoxPictureIsTheExtraEditionsOneInTheExtraEdition()
		{
			// Runs once with empty flags and once with the extra flag; each boot's flags are given
			// back before the next boot.
			foreach (string flags in new[] { "{}", "{\"extra\": true}" })
			{
				IDisposable standard = bootWithFlags(flags);
				try
				{
					ExtraBoxWindow extra = open<ExtraBoxWindow>("extra_btn");
					Assert.Equal(flags == "{}" ? "Windows/extraBoxPicture" : "Extra/Windows/extraBoxPicture", extra.getChildByName<CollectorsSpriteObject>("picture").GetComponent<SpriteRenderer>().sprite.name);
				}
				finally
				{
					giveFlagsBack(standard);
				}
			}
		}

		[Fact]
		public void WithOpenAllLevelsTheMapAndInDebugModeTheDebugMapOpenEveryLevel()
		{
			// With eight levels, the eighth level opens through the map when openAllLevels is set,
			// and through the debug map in debug mode.
			foreach (string[] way in new[] { new[] { "{\"levelsCount\": 8, \"openAllLevels\": true}", "play_btn" }, new[] { "{\"levelsCount\": 8, \"debugMode\": true}", "debug_map_btn" } })
			{
				IDisposable standard = bootWithFlags(way[0]);
				try
				{
					press(way[1]);
					Assert.Equal(8, Assert.IsType<RescueTeamLevel>(press("level8_btn")).getLevelNum());
				}
				finally
				{
					giveFlagsBack(standard);
				}
			}
		}

		[Fact]
		public void CheatPointsGiveEachPlayerSlot500AndTheShopShowsThem()
		{
			IDisposable standard = bootWithFlags("{\"cheats\": true}");
			try
			{
				GameContext.Preferences.setInt("newbie_SHOP_POINTS", 20);
				Frames.click(screen().getChildByName<NIButton>("cheat_points_btn"));
				// One cheat click sets all three slots to 500, replacing the current slot's 20.
				Assert.Equal(new[] { 500, 500, 500 }, new[] { "newbie", "expert", "relax" }.Select(slot => GameContext.Preferences.getInt(slot + "_SHOP_POINTS")));
				Assert.Equal("500", text(open<ShopWindow>("shop_btn"), "ShopPointsText"));
			}
			finally
			{
				giveFlagsBack(standard);
			}
		}

		[Fact]
		public void TheCameraFilterShortcutTogglesTheFilterAndTheLogsShortcutAsksForTheLogsFolder()
		{
			IDisposable standard = bootWithFlags("{\"debugMode\": true, \"cameraSaturationFilter\": 0.5}");
			try
			{
				// Debug mode shows the debug map button but not the cheat button.
				Assert.False(screen().getChildByName<NIButton>("cheat_points_btn").isActiveAndEnabled);
				Assert.True(screen().getChildByName<NIButton>("debug_map_btn").isActiveAndEnabled);
				// The flags put a SaturationFilter on the camera with hsba.y at 0.5.
				Assert.Equal(0.5f, Camera.main.GetComponent<e.SaturationFilter>().hsba.y);
				// Each F10 press and release toggles the filter: the first removes it and the
				// second adds it back with the same 0.5.
				foreach (bool filtered in new[] { false, true })
				{
					EngineHost.setKey(KeyCode.F10, true);
					EngineHost.step();
					EngineHost.setKey(KeyCode.F10, false);
					EngineHost.step();
					Assert.Equal(filtered, Camera.main.GetComponent<e.SaturationFilter>() != null);
				}
				Assert.Equal(0.5f, Camera.main.GetComponent<e.SaturationFilter>().hsba.y);

				// Cleared first, so only the F12 press can set it.
				ni.utils.ExplorerLauncher.openedFolder = null;
				EngineHost.setKey(KeyCode.F12, true);
				EngineHost.step();
				EngineHost.setKey(KeyCode.F12, false);
				EngineHost.step();
				Assert.Equal(Path.Combine(Application.persistentDataPath, "Logs"), ni.utils.ExplorerLauncher.openedFolder);
			}
			finally
			{
				giveFlagsBack(standard);
			}
		}
	}
}
