/*
 * Drives level 7 through the simulated engine and checks the jobs its objects start. Each test
 * loads the level with play, clicks objects through the shared ActionTests helpers, and steps
 * frames until an event or a value shows the job has reached a stage. Listeners from heard are set
 * up before the click that causes their event, so that event is not missed. The lift and vehicle
 * tests also read resource variables and the work queue's worker-base registry through static
 * calls.
 */
using System.Collections.Generic;
using System.Linq;
using App.Settings;
using Behaviours;
using e;
using LevelEditing;
using ni.animation.mesh;
using ni.events;
using ni.game.based;
using ni.game.gameresources.events;
using ni.game.logic.features;
using ni.game.logic.workqueue;
using ni.utils.str;
using UnityEngine;
using Xunit;
using static Program.Tests.ActionTests;

namespace Program.Tests
{
	/// <summary>The level's own jobs on level 7: the chainsaw, the dog cave's items, the lift and the vehicles.</summary>
	public class LevelJobTests
	{
		/// <summary>
		/// Worker type key under which helicopter bases are registered in UnitWorkQueue. It is
		/// created once and used both for the base lookup and for the locked-worker count.
		/// </summary>
		private static readonly Str helicopter = Str.create("helicopter");

		/// <summary>
		/// Boots the engine fresh and loads level 7, so each test starts from the same resources
		/// and objects.
		/// </summary>
		private static EELevelObject play()
		{
			Frames.start();
			return Frames.play(7);
		}

		/// <summary>
		/// Gives every layer-1 entity whose interaction name matches, in layer order. Index 0 and 1
		/// therefore pick the first and second instance, such as the two lift men or the two
		/// helipads.
		/// </summary>
		private static List<GameEntity> all(EELevelObject level, string objectName)
		{
			return level.getEntities(1).Where(entity => entity.getComponent<InteractionComponent>(InteractionComponent.TypeId).getName() == Str.create(objectName)).ToList();
		}

		/// <summary>Asserts the two places are the same to a hundredth.</summary>
		private static void at(Vector2 expected, Vector2 actual)
		{
			// Compares the length of the difference with zero at two decimal places: a gap of
			// 0.004 rounds to 0.00 and passes, while 0.006 rounds to 0.01 and fails.
			Assert.Equal(0f, (expected - actual).magnitude, 2);
		}

		/// <summary>
		/// Reaches the entity's mesh animator through its MeshAnimatorComponent; the tests read the
		/// sequence name, the frame rate and the shadow from it.
		/// </summary>
		private static MeshAnimator animator(GameEntity entity)
		{
			return entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.TypeId).getMeshAnimator();
		}

		/// <summary>
		/// Reads the first "worker" actor record of the stump descriptor's actorWork feature. The
		/// record comes from the entity manager's descriptor rather than from a level entity, so it
		/// can still be read after the level has been left.
		/// </summary>
		private static ActorData stumpWorker()
		{
			ActorWorkFeature work = (ActorWorkFeature)GameContext.entityManager.getDescriptor(Str.create("stump")).getFeature(Str.create("actorWork"));
			return work.getActorsData()[Str.create("worker")][0];
		}

		[Fact]
		public void WithTheChainsawTheStumpIsSawnWithWork8AndItsSoundUntilTheLevelGoes()
		{
			EELevelObject level = play();
			// Listening starts before the clicks, so the start event that follows them is
			// captured.
			List<StartWorkOnItemEvent> starts = heard<StartWorkOnItemEvent>();
			// The chainsaw box is clicked before the stump, so the stump's work starts with the
			// chainsaw taken.
			click(named(level, "chainsawbox"));
			click(named(level, "stump"));
			// Steps frames until exactly one work start has been heard.
			Frames.until(() => starts.Count == 1);
			GameEntity worker = EntityRegistry.getEntitiesWithName(Str.create("worker")).Single();
			// work8 is the sawing sequence; after the level is left, the descriptor's workers are
			// expected back on work0.
			Assert.Equal(Str.create("work8"), animator(worker).getCurrentSequenceName());
			Assert.True(played("chainsaw"));

			// Leaving the level takes the chainsaw off the stump's workers.
			Frames.play(5);
			Assert.Equal(Str.create("work0"), stumpWorker().myActorSequence);
		}

		[Fact]
		public void TheDogCaveLaysAnItemOfEachOfItsResourcesASecondApart()
		{
			EELevelObject level = play();
			click(named(level, "dogcave"));
			List<string> laid = new List<string>();
			List<int> frames = new List<int>();
			// Samples 110 frames and records the first frame on which each dog-cave item appears.
			// Stepping after the scan means frame 0 sees the state right after the click.
			for (int frame = 0; frame < 110; frame++)
			{
				// Items are found by the ItemDogCave part of their name, whatever their resource
				// prefix.
				foreach (GameEntity item in level.getEntities(1).Where(entity => entity.getComponent<InteractionComponent>(InteractionComponent.TypeId).getName().String.Contains("ItemDogCave")))
				{
					string name = item.getComponent<InteractionComponent>(InteractionComponent.TypeId).getName().String;
					// Only the first sighting counts, so an item that stays in the layer is
					// recorded once.
					if (!laid.Contains(name))
					{
						laid.Add(name);
						frames.Add(frame);
						// Every item appears at the same place, within a hundredth.
						at(new Vector2(-0.4f, 2.1f), place(item));
					}
				}
				EngineHost.step();
			}
			// The level's string gives food=2;wood=3;money=4: the item of the k-th resource comes k seconds on (50 frames a second).
			Assert.Equal(new[] { "foodItemDogCave0", "woodItemDogCave0", "moneyItemDogCave0" }, laid);
			Assert.Equal(new[] { 1, 50, 100 }, frames);
			// Money starts at 50 on this level (the lift test sees 45 after a 5-cost ride), so the
			// cave's 4 money give 50 + 4 = 54. Food and wood end at exactly their amounts.
			Assert.Equal(new[] { 2f, 3f, 54f }, new[] { variable("food"), variable("wood"), variable("money") });
		}

		[Fact]
		public void AfterTheFirstLiftRideIsBoughtNoOneElseBoardsUntilTheLiftIsHome()
		{
			EELevelObject level = play();
			List<GameEntity> men = all(level, "liftman");
			// The first ride costs 5: money goes from 50 to 45.
			click(men[0]);
			Assert.Equal(45f, variable("money"));
			// While the lift is away, the second man's click is refused and no money is taken.
			click(men[1]);
			Assert.Equal(45f, variable("money"));

			// Waits for the level variable that is set when the lift returns; only after that does
			// the same man pay 5 more.
			Frames.until(() => variable("liftArrivedHome") > 0f);
			click(men[1]);
			Assert.Equal(40f, variable("money"));
		}

		[Fact]
		public void TheTruckBringsTheSuitcaseHomeAndAHelicopterFetchesTheHikerFromItsNearestPad()
		{
			EELevelObject level = play();
			// Both listeners exist before the click, so the finish and the SpotUnblocked action
			// are both caught.
			List<FinishWorkOnItemEvent> finishes = heard<FinishWorkOnItemEvent>();
			List<ActionEvent> actions = heard<ActionEvent>();
			GameEntity suitcase = named(level, "suitcase");
			click(suitcase);
			Frames.until(() => finishes.Count == 1);
			// While the truck carries it, the suitcase's view is hidden. It is shown again once
			// its spot is unblocked, at the truck's place.
			Assert.False(view(suitcase).gameObject.activeSelf);
			Frames.until(() => actions.Any(evt => evt.ACTION == "SpotUnblocked"));
			Assert.True(view(suitcase).gameObject.activeSelf);
			at(place(named(level, "truck")), place(suitcase));
			Assert.Equal("yes", suitcase.getObjectFromBlackboard(Str.create("canGoHome")));
			// By the end of the delivery, money has risen from the level's 50 to 55.
			Assert.Equal(55f, variable("money"));

			// A helicopter is bought at the far pad, and takes it for its base.
			GameEntity farPad = all(level, "helipad")[1];
			click(farPad);
			GameEntity heli = EntityRegistry.getEntitiesWithName(Str.create("heli")).Single();
			// Exactly one helicopter base is registered, and it is the clicked second pad, not the
			// first one.
			Assert.Same(farPad, UnitWorkQueue.getWorkerBases(helicopter).Single().myWorkerBaseEntity);
			// The pad position and the shadow height are kept as references for the take-off and
			// landing checks.
			Vector2 pad = place(heli);
			float ground = animator(heli).getShadow().transform.position.y;
			// These listeners are added after the purchase, so their counts cover only the hiker
			// flight.
			List<WorkerFreeEvent> frees = heard<WorkerFreeEvent>();
			List<StartWorkOnItemEvent> starts = heard<StartWorkOnItemEvent>();
			GameEntity hiker = named(level, "hiker");
			click(hiker);
			// It rises by the altitude in the take-off second, its shadow on the ground, its rotor going from 0 to 30.
			EngineHost.step(25);
			// After 25 frames (half of the take-off second), the rotor rate is between 13 and 17,
			// near half of 30. The height lies between 2.3 and 2.7, while x and the shadow height
			// stay put.
			Assert.InRange(place(heli).y - pad.y, 2.3f, 2.7f);
			Assert.InRange(animator(heli).getCurrentSequenceFPS(), 13, 17);
			Assert.Equal(pad.x, place(heli).x);
			Assert.Equal(ground, animator(heli).getShadow().transform.position.y);
			EngineHost.step(25);
			// After the full 50 frames, the rotor runs at 30.
			Assert.Equal(30, animator(heli).getCurrentSequenceFPS());

			// It flies to the altitude beside the hiker, then lands there, and the hiker is taken aboard.
			Frames.until(() => starts.Count == 1);
			// When the work starts, it hovers 3 units to the right of the hiker and 4.8 to 5 units
			// above.
			Assert.Equal(place(hiker).x + 3f, place(heli).x, 2);
			Assert.InRange(place(heli).y - place(hiker).y, 4.8f, 5f);
			Frames.until(() => !view(hiker).gameObject.activeSelf);
			at(place(hiker) + new Vector2(3f, 0f), place(heli));
			// Landed beside the hiker, its shadow sits half a unit below the hiker's y.
			Assert.Equal(place(hiker).y - 0.5f, animator(heli).getShadow().transform.position.y, 3);

			// Back home it is free while still landing, and so held busy.
			Frames.until(() => frees.Count == 1, 1000);
			// The free event arrives while landingTween is still running, and at that moment the
			// queue counts one helicopter as locked.
			Assert.True(TweenManager.isActive(EntityUtils.getTweenFromTweenComponent(heli, Str.create("landingTween"))));
			Assert.Equal(1, UnitWorkQueue.getWorkersLockedCount(helicopter));
			Frames.until(() => !TweenManager.isActive(EntityUtils.getTweenFromTweenComponent(heli, Str.create("landingTween"))));
			at(pad, place(heli));
			// Once landed, the rotor idles at 4 frames a second and the shadow is back at its
			// take-off height.
			Assert.Equal(4, animator(heli).getCurrentSequenceFPS());
			Assert.Equal(ground, animator(heli).getShadow().transform.position.y);
			Assert.True(played("heli_start") && played("heli_stop"));
		}
	}
}
