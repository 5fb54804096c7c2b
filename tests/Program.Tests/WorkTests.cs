/*
 * Plays level 5 and sends workers, a scout, a dog and a chicken through clicks and engine steps,
 * checking queue marks, resource variables, events, animations and positions. The unqualified
 * helpers such as named, heard, click, place, view, variable and played come from the statically
 * imported ActionTests. theOne finds the single entity with a name, and bar reads the progress bar
 * tied to a target's WorkState. Each test begins with play(), which starts the engine and level 5,
 * and it subscribes with heard before acting so that no event is missed.
 */
using System.Collections.Generic;
using System.Linq;
using App.Settings;
using Behaviours;
using e;
using LevelEditing;
using ni.ai.b3;
using ni.events;
using ni.game.based;
using ni.game.logic;
using ni.game.logic.workqueue;
using ni.ui;
using ni.utils.str;
using UnityEngine;
using Xunit;
using static Program.Tests.ActionTests;

namespace Program.Tests
{
	/// <summary>Workers sent to level 5's objects: orders, the work, cancels, pauses and the actions that move them.</summary>
	public class WorkTests
	{
		/// <summary>
		/// Name used both for worker entities and as the worker type in queue queries.
		/// </summary>
		private static readonly Str worker = Str.create("worker");

		private static EELevelObject play()
		{
			Frames.start();
			return Frames.play(5);
		}

		private static GameEntity theOne(string objectName)
		{
			// Single throws unless exactly one entity has the name, so it is called only while one
			// worker is out.
			return EntityRegistry.getEntitiesWithName(Str.create(objectName)).Single();
		}

		private static ProgressBarControl bar(GameEntity target)
		{
			return UnitWorkNode.GetProgressBar(target.getComponent<WorkState>(WorkState.TypeId));
		}

		[Fact]
		public void AClickedOrderIsWorkedAndTheWorkerComesBackToItsBase()
		{
			EELevelObject level = play();
			GameEntity woodpile = named(level, "woodpile");
			List<CheckMarkEvent> marks = heard<CheckMarkEvent>();
			List<StartWorkOnItemEvent> starts = heard<StartWorkOnItemEvent>();
			List<FinishWorkOnItemEvent> finishes = heard<FinishWorkOnItemEvent>();
			List<WorkerParkedEvent> parks = heard<WorkerParkedEvent>();
			List<WorkersAmountAtBaseChangedEvent> amounts = heard<WorkersAmountAtBaseChangedEvent>();

			// The woodpile order costs 10 money, 30 → 20, and the worker count at the base drops
			// to 0 as the worker leaves.
			click(woodpile);
			Assert.True(marks.Single().isAdded);
			Assert.True(played("queue_add"));
			Assert.True(UnitWorkQueue.isEntityMarked(woodpile));
			Assert.Equal(20f, variable("money"));
			Assert.Equal(new[] { 0 }, amounts.Select(amount => amount.myAmount));
			GameEntity sent = theOne("worker");
			float setOff = place(sent).x;
			EngineHost.step(30);
			// The worker walks right, with x rising, within 30 steps.
			Assert.True(place(sent).x > setOff);

			Frames.until(() => starts.Count == 1);
			Assert.InRange(place(sent).x, -1.1f, -0.9f);
			// When work starts, the mark is cleared and the woodpile counts as under construction.
			Assert.False(UnitWorkQueue.isEntityMarked(woodpile));
			Assert.True(EntityUtils.isUnderConstruction(woodpile));
			Assert.Equal(Str.create("work0"), sent.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.TypeId).getMeshAnimator().getCurrentSequenceName());
			ProgressBarControl progress = bar(woodpile);
			Assert.True(progress.gameObject.activeSelf);
			// 2000 ms of work: the bar is full 100 frames of 20 ms later.
			Assert.InRange(Frames.until(() => progress.getValue() > 0.99f), 97, 101);

			Frames.until(() => finishes.Count == 1);
			Assert.Same(sent, finishes[0].myWorker);
			// Finishing yields 5 wood, hides the bar, ends construction and spawns an
			// "upwardSpray" object.
			Assert.Equal(5f, variable("wood"));
			Assert.False(progress.gameObject.activeSelf);
			Assert.False(EntityUtils.isUnderConstruction(woodpile));
			Assert.NotNull(GameObject.Find("upwardSpray"));

			Frames.until(() => parks.Count == 1);
			// By parking time the worker is either past x = -5 or already removed; the next line
			// requires it removed and counted back at the base.
			Assert.True(place(sent).x < -5f || !sent.isAlive());
			Assert.False(sent.isAlive());
			Assert.Equal(1, UnitWorkQueue.getWorkersAtBaseCount(worker));
			Assert.Equal(1, amounts.Last().myAmount);
			// Money rises from 20 to 23 once the worker parks.
			Assert.Equal(23f, variable("money"));
			Assert.True(played("worker_in"));
		}

		[Fact]
		public void ALevelPlayedAgainStartsWithItsOwnWorkers()
		{
			EELevelObject first = play();
			Frames.click(GameObject.Find("pause_btn").transform);
			Frames.click(Frames.pauseBox().getChildByName<ni.game.based.ui.NIButton>("ReplayButton"));
			Frames.click(GameContext.windowManager.getWindows().OfType<ConfirmationWindowMesh>().Single().getChildByName<ni.game.based.ui.NIButton>("ActionButton"));
			// Replay is confirmed, then the test waits until the old level is gone and a new
			// RescueTeamLevel is current.
			Frames.until(() => !first.isAlive() && LevelObject.getLevelObject() is rescueteam.RescueTeamLevel);
			Frames.begin(LevelObject.getLevelObject());
			Assert.Equal(1, UnitWorkQueue.getWorkersAtBaseCount(worker));
			// Exactly one worker at the base and one WorkerHead on screen, so no worker from the
			// first run carries over.
			Assert.Single(EngineHost.printScreen().Split('\n'), line => line.Trim().StartsWith("WorkerHead "));
		}

		[Fact]
		public void ASecondOrderWaitsAndTheWorkerTakesItWithoutGoingHome()
		{
			EELevelObject level = play();
			List<StartWorkOnItemEvent> starts = heard<StartWorkOnItemEvent>();
			List<WorkerParkedEvent> parks = heard<WorkerParkedEvent>();
			List<FinishWorkOnItemEvent> finishes = heard<FinishWorkOnItemEvent>();
			click(named(level, "woodpile"));
			click(named(level, "fence"));
			Assert.True(UnitWorkQueue.isThereWork(worker));
			Assert.True(UnitWorkQueue.isEntityMarked(named(level, "fence")));
			// Two orders are queued but only one worker entity exists.
			Assert.Single(EntityRegistry.getEntitiesWithName(worker));

			Frames.until(() => starts.Count == 2, 1000);
			Assert.Same(named(level, "fence"), starts[1].myEntity);
			// The worker goes from the woodpile straight to the fence without parking; the longer
			// wait limit of 1000 covers both jobs.
			Assert.Empty(parks);
			Assert.False(UnitWorkQueue.isThereWork(worker));
			// The fence is seen to from the second camera angle, as its data says.
			Assert.Equal(2, theOne("worker").getComponent<CameraComponent>(CameraComponent.TypeId).getCameraIndex());
			Frames.until(() => finishes.Count == 2, 1000);
			Assert.Equal(new[] { 5f, 2f }, new[] { variable("wood"), variable("stone") });
		}

		[Fact]
		public void AnOrderThePlayerCanPayIsQueuedAndPaidOnceAndARefusedOneTakesNothing()
		{
			EELevelObject level = play();
			GameEntity sawhorse = named(level, "sawhorse");
			List<WorkerParkedEvent> parks = heard<WorkerParkedEvent>();
			click(named(level, "woodpile"));
			// The sawhorse asks wood=4;money=5: with no wood it is refused and nothing is taken.
			click(sawhorse);
			Assert.False(UnitWorkQueue.isEntityMarked(sawhorse));
			Assert.Equal(new[] { 20f, 0f }, new[] { variable("money"), variable("wood") });

			Frames.until(() => parks.Count == 1);
			// After the first job parks: money 23 and wood 5.
			Assert.Equal(new[] { 23f, 5f }, new[] { variable("money"), variable("wood") });
			click(sawhorse);
			Assert.True(UnitWorkQueue.isEntityMarked(sawhorse));
			// The sawhorse is paid once: money 23 − 5 = 18, wood 5 − 4 = 1.
			Assert.Equal(new[] { 18f, 1f }, new[] { variable("money"), variable("wood") });
		}

		[Fact]
		public void ClicksOnAnObjectAlreadyOrderedTakeNothing()
		{
			EELevelObject level = play();
			click(named(level, "woodpile"));
			click(named(level, "woodpile"));
			click(named(level, "woodpile"));
			// Repeat clicks on an ordered woodpile leave money at 20; the fence costs another 10,
			// 20 → 10.
			Assert.Equal(20f, variable("money"));
			click(named(level, "fence"));
			Assert.True(UnitWorkQueue.isEntityMarked(named(level, "fence")));
			Assert.Equal(10f, variable("money"));
		}

		[Fact]
		public void ARightClickCancelsTheOrderAndTheWorkerTurnsBack()
		{
			EELevelObject level = play();
			GameEntity woodpile = named(level, "woodpile");
			List<CheckMarkEvent> marks = heard<CheckMarkEvent>();
			List<StartWorkOnItemEvent> starts = heard<StartWorkOnItemEvent>();
			List<WorkerParkedEvent> parks = heard<WorkerParkedEvent>();
			click(woodpile);
			Assert.Equal(20f, variable("money"));
			GameEntity sent = theOne("worker");
			EngineHost.step(40);
			float farthest = place(sent).x;

			// Right-clicks half a unit above the woodpile's view: Mouse1 down for one step, then
			// up for one step.
			Vector3 screen = Camera.main.WorldToScreenPoint(view(woodpile).transform.position + new Vector3(0f, 0.5f, 0f));
			EngineHost.setMousePosition(screen.x, screen.y);
			EngineHost.setKey(KeyCode.Mouse1, true);
			EngineHost.step();
			EngineHost.setKey(KeyCode.Mouse1, false);
			EngineHost.step();
			Assert.True(marks.Last().isCanceled);
			Assert.True(played("queue_remove"));
			Assert.False(UnitWorkQueue.isEntityMarked(woodpile));
			Assert.Null(woodpile.getObjectFromBlackboard(SystemStrings.str_acceptedForWork));
			// The cancel before the work gives the cost back.
			Assert.Equal(30f, variable("money"));

			EngineHost.step(15);
			// Within 15 steps the worker is back left of the farthest point it reached.
			Assert.True(place(sent).x < farthest);
			Frames.until(() => parks.Count == 1);
			// No work ever started, and the worker parks back at the base.
			Assert.Empty(starts);
			Assert.Equal(1, UnitWorkQueue.getWorkersAtBaseCount(worker));
		}

		[Fact]
		public void WhileTheGameIsPausedWorkersAndProgressStandStill()
		{
			EELevelObject level = play();
			GameEntity woodpile = named(level, "woodpile");
			List<StartWorkOnItemEvent> starts = heard<StartWorkOnItemEvent>();
			click(woodpile);
			GameEntity sent = theOne("worker");
			a.AppBootstrap.setGamePaused(true);
			Vector2 standing = place(sent);
			// Game time is frozen along with positions while paused.
			float time = a.AppBootstrap.getTime(true);
			EngineHost.step(30);
			Assert.Equal(standing, place(sent));
			Assert.Equal(time, a.AppBootstrap.getTime(true));

			a.AppBootstrap.setGamePaused(false);
			Frames.until(() => starts.Count == 1);
			Frames.until(() => bar(woodpile).getValue() > 0.3f);
			a.AppBootstrap.setGamePaused(true);
			float progress = bar(woodpile).getValue();
			EngineHost.step(50);
			Assert.Equal(progress, bar(woodpile).getValue());
			a.AppBootstrap.setGamePaused(false);
			// The full bar takes about 100 frames, so resuming just past 0.3 leaves about 70
			// frames, hence the range 65–72.
			Assert.InRange(Frames.until(() => bar(woodpile).getValue() > 0.99f), 65, 72);
		}

		[Fact]
		public void SendWorkerRunsAWorkerToTheFlagAndAddActorToBaseTakesItIn()
		{
			EELevelObject level = play();
			click(named(level, "flag"));
			GameEntity sent = theOne("worker");
			// The flag order takes the worker out of the base, and it stays visible while running.
			Assert.Equal(0, UnitWorkQueue.getWorkersAtBaseCount(worker));
			Assert.True(view(sent).gameObject.activeSelf);

			Frames.until(() => variable("food") == 1f);
			// Food turns 1 with the worker near x = -4.5, hidden and counted back at the base.
			Assert.InRange(place(sent).x, -4.6f, -4.4f);
			Assert.False(view(sent).gameObject.activeSelf);
			Assert.Equal(1, UnitWorkQueue.getWorkersAtBaseCount(worker));
		}

		[Fact]
		public void CreateBaseOfWorkerMakesTheScoutAWorkerThatComesBackToItsPlace()
		{
			EELevelObject level = play();
			GameEntity scout = named(level, "scout");
			Str scouts = Str.create("scout");
			// The scout is its own base with one free worker, and the lookout order uses it.
			Assert.True(UnitWorkQueue.getWorkerBases(scouts).Single().mySelfBased);
			Assert.Equal(1, UnitWorkQueue.getFreeWorkersCount(scouts));
			List<WorkerParkedEvent> parks = heard<WorkerParkedEvent>();

			click(named(level, "lookout"));
			Assert.Equal(0, UnitWorkQueue.getFreeWorkersCount(scouts));
			Frames.until(() => variable("fuel") == 1f);
			Assert.InRange(place(scout).x, 5.7f, 5.9f);
			Frames.until(() => parks.Count == 1);
			// The scout returns to its own place (2.8, -2.8) and stays alive, unlike the base
			// worker, which is removed on parking.
			Assert.Equal(new Vector2(2.8f, -2.8f), place(scout));
			Assert.True(scout.isAlive());
			Assert.Equal(1, UnitWorkQueue.getFreeWorkersCount(scouts));
		}

		[Fact]
		public void InsertBrainGivesTheDogTheBrainThatSendCharacterTakesToTheKennel()
		{
			EELevelObject level = play();
			GameEntity dog = named(level, "dog");
			Assert.NotNull(dog.getComponent<BlackboardState>(BlackboardState.TypeId).blackboard);

			click(dog);
			EngineHost.step(10);
			// A click on the dog starts it moving past x = -3 within 10 steps; food turns 2 at the
			// kennel (1.5, -1.5).
			Assert.True(place(dog).x > -3f);
			Frames.until(() => variable("food") == 2f);
			Assert.Equal(new Vector2(1.5f, -1.5f), place(dog));
			EngineHost.step(20);
			// Twenty more steps leave food at 2, so the kennel pays once.
			Assert.Equal(2f, variable("food"));
		}

		[Fact]
		public void SendAllCharactersRunsEveryDogToTheKennel()
		{
			EELevelObject level = play();
			GameEntity dog = named(level, "dog");
			click(named(level, "whistle"));
			Assert.Equal(Str.create("run0"), dog.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.TypeId).getMeshAnimator().getCurrentSequenceName());
			Frames.until(() => place(dog) == new Vector2(1.5f, -1.5f));
			EngineHost.step(20);
			Assert.Equal(new Vector2(1.5f, -1.5f), place(dog));
			// Running to the kennel through the whistle leaves food at 0, unlike the clicked dog.
			Assert.Equal(0f, variable("food"));
		}

		[Fact]
		public void RunAroundKeepsTheChickenRunning()
		{
			EELevelObject level = play();
			GameEntity chicken = named(level, "chicken");
			HashSet<Vector2> places = new HashSet<Vector2>();
			for (int i = 0; i < 20; i++)
			{
				EngineHost.step(10);
				places.Add(place(chicken));
			}
			// Twenty samples taken 10 steps apart must hold more than 10 distinct positions.
			Assert.True(places.Count > 10);
		}
	}
}
