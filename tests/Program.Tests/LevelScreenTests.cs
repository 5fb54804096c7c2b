/*
 * Plays levels 4 to 8 and checks the screen through Frames.shows and EngineHost.printScreen:
 * resource counters, floating gain and cost labels, tutorial boxes and the market's features menu.
 * Buttons are pressed by finding the named child of a window and clicking it.
 */
using System.Linq;
using App.Settings;
using ni.game.based;
using ni.game.based.ui;
using ni.ui;
using Popups;
using rescueteam.ui;
using UnityEngine;
using Xunit;
using static Program.Tests.ActionTests;

namespace Program.Tests
{
	/// <summary>What a level's screen shows: its resources, gains and costs, its script's boxes and the features menu.</summary>
	public class LevelScreenTests
	{
		/// <summary>
		/// Single fails the test unless exactly one window of type T is open.
		/// </summary>
		private static void pressOk<T>() where T : UIWindowBaseObject
		{
			Frames.click(GameContext.windowManager.getWindows().OfType<T>().Single().getChildByName<NIButton>("OK_btn"));
		}

		/// <summary>
		/// Clicks the entry button of the menu's item child with that index; entries count from 0
		/// in menu order.
		/// </summary>
		private static void choose(int entry)
		{
			FeaturesMenuWindow menu = GameObject.Find("FeaturesMenuWindow").GetComponent<FeaturesMenuWindow>();
			Frames.click(menu.getChildByName<BaseObject>("item" + entry).getChildByName<NIButton>("EntryButton"));
		}

		[Fact]
		public void TheResourcesFollowTheirAmountsAndGainsAndCostsShowAMomentWhereTheyHappen()
		{
			Frames.start();
			EELevelObject level = Frames.play(5);
			Assert.True(Frames.shows("money: 30"));
			Assert.False(Frames.shows("wood: 0"));
			click(named(level, "woodpile"));
			Assert.True(Frames.shows("money: 20"));
			// The cost label stands near the woodpile and lasts 70 to 76 frames, about a second
			// and a half at 20 ms a frame.
			Assert.Contains("ResourceChange (-1.00, -1.80, 0.00) \"-10 money\"", EngineHost.printScreen());
			Assert.InRange(Frames.until(() => !Frames.shows("-10 money")), 70, 76);
			// A resource that the level does not start with shows once the player has some.
			Frames.until(() => Frames.shows("wood: 5"), 1000);

			level = Frames.play(4);
			click(named(level, "coinchest"));
			Assert.True(Frames.shows("money: 25") && Frames.shows("+25 money"));
		}

		[Fact]
		public void TheLogsAWorkerBringsShowTheirGainOnceAtTheBase()
		{
			Frames.start();
			EELevelObject level = Frames.play(6);
			click(named(level, "logs"));
			Frames.until(() => Frames.shows("wood: 5"), 1000);
			string screen = EngineHost.printScreen();
			// Splitting on the label gives 2 parts only when it appears exactly once, so the gain
			// is shown at the base and nowhere else.
			Assert.Contains("ResourceChange (-5.50, -1.70, 0.00) \"+5 wood\"", screen);
			Assert.Equal(2, screen.Split("\"+5 wood\"").Length);
		}

		[Fact]
		public void TheLessonsShowTheirTutorialBoxesOneAfterTheOtherAndTheGodBoxLast()
		{
			Frames.start();
			Frames.play(8);
			Assert.True(Frames.shows("Click the food basket to fill it for the heroes."));
			Assert.NotNull(GameObject.Find("face"));
			pressOk<FaceTutorialBox>();
			Assert.False(Frames.shows("Click the food basket to fill it for the heroes."));
			Assert.True(Frames.shows("Click the market to buy food with your money."));
			pressOk<FaceTutorialBox>();
			Assert.True(Frames.shows("The gods watch over the heroes' lessons."));
			Assert.True(played("flying scrolls"));
			pressOk<GodBoxWindow>();
			Assert.False(Frames.shows("The gods watch over the heroes' lessons."));
			Assert.Empty(GameContext.windowManager.getWindows().OfType<FaceTutorialBox>());

			// A box that goes with its level takes the script no further.
			Frames.play(8);
			Frames.play(5);
			Assert.False(Frames.shows("Click the market to buy food with your money."));
			Assert.Empty(GameContext.windowManager.getWindows().OfType<GodBoxWindow>());
		}

		[Fact]
		public void TheMarketsMenuShowsBesideItAndRunsTheChoiceThePlayerCanPay()
		{
			Frames.start();
			EELevelObject level = Frames.play(8);
			click(named(level, "market"));
			Assert.Contains("FeaturesMenuWindow (1.00, 3.50, 0.00)", EngineHost.printScreen());
			Assert.True(Frames.shows("Bread") && Frames.shows("money 5") && Frames.shows("Basket of food") && Frames.shows("money 12"));
			choose(0);
			Assert.False(Frames.shows("Bread"));
			// Bread costs 5 and gives 1 food: money goes 20→15 and food to 1.
			Assert.True(Frames.shows("money: 15") && Frames.shows("food: 1") && Frames.shows("+1 food"));
			click(named(level, "market"));
			choose(1);
			click(named(level, "market"));
			choose(1);
			// The first basket costs 12 (15→3) and gives 3 food (1→4). The second basket cannot be
			// paid with 3, so it changes nothing.
			Assert.True(Frames.shows("money: 3") && Frames.shows("food: 4"));

			click(named(level, "market"));
			// A click away from the menu closes it without buying anything.
			EngineHost.click(900, 600);
			Assert.False(Frames.shows("Bread"));
		}
	}
}
