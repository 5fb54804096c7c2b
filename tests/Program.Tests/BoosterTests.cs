/*
 * Checks level 6's boosters by driving the running game as a player would. Each test calls play(),
 * which resets the engine through Frames.start, so no state carries over between tests. The tests
 * click the HUD's booster buttons and step frames, then assert on the event lists from heard, on
 * game variables and on the sounds played. The first test covers when each button unlocks and that
 * a booster starts only once; the second follows the gather booster from its start to its finish.
 */
using System.Collections.Generic;
using System.Linq;
using App.Settings;
using Behaviours;
using e;
using LevelEditing;
using ni.events;
using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using ni.game.gameresources.events;
using ni.game.logic;
using ni.game.logic.workqueue;
using ni.utils.str;
using rescueteam;
using UnityEngine;
using Xunit;
using static Program.Tests.ActionTests;

namespace Program.Tests
{
	/// <summary>Level 6's boosters, from the buttons of the level's HUD: when they come, what they start and the gather booster.</summary>
	public class BoosterTests
	{
		private static readonly Str worker = Str.create("worker");

		private static EELevelObject play()
		{
			Frames.start();
			return Frames.play(6);
		}

		private static NIButton button(int index)
		{
			// Buttons are numbered from 1 in the order the boosters become available, not in the
			// order the level lists them.
			return RescueTeamBootManager.myLevelMainUIWindow.getChildByName<NIButton>("BoosterButton" + index);
		}

		private static int played(string sound)
		{
			// Counts the AudioSource components on the Sounds object whose clip has this name,
			// giving a running total: 2 once both boosters are available, 3 after one starts.
			return GameObject.Find("Sounds").GetComponents<AudioSource>().Count(source => source.clip.name == sound);
		}

		[Fact]
		public void EachBoosterGetsAButtonThatItsTimeOfPlayTurnsOnAndThatStartsItOnce()
		{
			EELevelObject level = play();
			List<BoosterAvailableEvent> available = heard<BoosterAvailableEvent>();
			List<BoosterEvent> boosters = heard<BoosterEvent>();
			List<ActionEvent> actions = heard<ActionEvent>();
			List<WorkersAmountAtBaseChangedEvent> amounts = heard<WorkersAmountAtBaseChangedEvent>();
			// The level lists worker.add (3000 ms) before gather (1000 ms): the buttons go by time.
			Assert.Equal("booster.gather", button(1).getChildByName<TextObjectTMP>("Text").GetComponent<TextMesh>().text);
			Assert.Equal("booster.worker.add", button(2).getChildByName<TextObjectTMP>("Text").GetComponent<TextMesh>().text);
			Assert.False(button(3).gameObject.activeSelf);

			// A click before the booster's time does nothing, so boosters stays empty.
			Frames.click(button(2));
			EngineHost.step();
			Assert.Empty(boosters);
			// 3000 ms of play, 150 frames of 20 ms; a pause holds it back.
			a.AppBootstrap.setGamePaused(true);
			// Paused frames add no play time, so the wait that follows still takes about 150
			// frames; the range allows for the unpaused frame already stepped.
			EngineHost.step(100);
			a.AppBootstrap.setGamePaused(false);
			Assert.InRange(Frames.until(() => available.Count == 2), 146, 150);
			Assert.Equal(new[] { "booster.gather", "booster.worker.add" }, available.Select(evt => evt.boosterName.String));
			Assert.Equal(2, played("craft_activated"));

			Frames.click(button(2));
			EngineHost.step();
			BoosterEvent started = boosters.Single();
			Assert.True(started.isStarted && started.isByPlayer);
			Assert.Contains("boosterstart:booster.worker.add", actions.Select(evt => evt.ACTION));
			// Starting the worker.add booster raises the workers at the base to 3, and exactly one
			// amount-changed event reports it.
			Assert.Equal(3, UnitWorkQueue.getWorkersAtBaseCount(worker));
			Assert.Equal(3, amounts.Single().myAmount);
			Assert.Equal(3, played("craft_activated"));
			// A second click on a started booster fires no new BoosterEvent.
			Frames.click(button(2));
			EngineHost.step();
			Assert.Single(boosters);
		}

		[Fact]
		public void TheGatherBoosterGathersEveryItemAndTheNewlyLabelledOnesUntilItEnds()
		{
			EELevelObject level = play();
			List<GameEntity> logs = EntityRegistry.getEntitiesWithName(Str.create("logs"));
			List<ResourcesAddedEvent> added = heard<ResourcesAddedEvent>();
			List<BoosterEvent> boosters = heard<BoosterEvent>();
			List<ActionEvent> actions = heard<ActionEvent>();
			List<WorkerParkedEvent> parks = heard<WorkerParkedEvent>();
			// Waits until the gather booster's button is enabled at 1000 ms.
			Frames.until(() => button(1).enabled);
			// Marks one log for a worker, then steps so the worker is on its way when the booster
			// starts.
			click(logs[0]);
			Assert.True(UnitWorkQueue.isEntityMarked(logs[0]));
			EngineHost.step(10);

			Frames.click(button(1));
			EngineHost.step();
			// The gather booster removes the marked log from the work queue.
			Assert.False(UnitWorkQueue.isEntityMarked(logs[0]));
			Assert.Equal(10f, variable("wood"));
			Assert.All(logs, log => Assert.False(view(log).gameObject.activeSelf));
			// Each log's gain shows once, at the log (its own fireResourceAddedEvent).
			Assert.Equal(logs.Select(log => view(log).transform.position).Reverse(), added.Select(evt => evt.position));
			List<GameEntity> flashes = EntityRegistry.getEntitiesWithName(Str.create("effectrespickup"));
			// Two pickup effects remain, each at half scale.
			Assert.Equal(2, flashes.Count);
			Assert.All(flashes, flash => Assert.Equal(0.5f, flash.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId).getScaleX()));

			// The bush becomes a gather item when clicked, and is gathered on the next frame.
			click(named(level, "berrybush"));
			// One frame for the click to mark the bush and one for the booster to gather it.
			EngineHost.step(2);
			Assert.Equal(3f, variable("food"));

			// 3000 ms after its start the booster ends; the worker turned back without working.
			Frames.until(() => boosters.Count == 2);
			Assert.False(boosters[1].isStarted);
			Assert.Contains("boosterfinish:booster.gather", actions.Select(evt => evt.ACTION));
			// The worker parks without working, so wood stays at 10.
			Frames.until(() => parks.Count == 1);
			Assert.Equal(10f, variable("wood"));
		}
	}
}
