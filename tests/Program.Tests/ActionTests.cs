using System.Collections.Generic;
using System.Linq;
using a;
using App.Settings;
using Behaviours;
using e;
using LevelEditing;
using ni.game.based;
using ni.game.based.ui;
using ni.game.gameresources.events;
using ni.game.logic;
using ni.game.logic.actions;
using ni.game.logic.craft;
using ni.game.logic.workqueue;
using ni.serialization;
using ni.ui;
using ni.utils.json;
using ni.utils.str;
using rescueteam.logic.actions;
using rescueteam.ui;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
	/// <summary>The game's own actions, run from the features of level 4's objects.</summary>
	public class ActionTests
	{
		internal static GameEntity named(EELevelObject level, string objectName)
		{
			return level.getEntities(1).First(entity => entity.getComponent<InteractionComponent>(InteractionComponent.TypeId).getName() == Str.create(objectName));
		}

		internal static BaseObject view(GameEntity entity)
		{
			return entity.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId).getBaseObject();
		}

		internal static Vector2 place(GameEntity entity)
		{
			return entity.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId).getPosition();
		}

		internal static void click(GameEntity entity)
		{
			Vector3 screen = Camera.main.WorldToScreenPoint(view(entity).transform.position + new Vector3(0f, 0.5f, 0f));
			EngineHost.click(screen.x, screen.y);
		}

		/// <summary>The events of the type sent from now on.</summary>
		internal static List<T> heard<T>() where T : ni.events.AbstractEvent
		{
			List<T> events = new List<T>();
			GameContext.eventBus.registerListener<T>(evt => events.Add(evt));
			return events;
		}

		/// <summary>Whether the sound was played (its source is on the "Sounds" object).</summary>
		internal static bool played(string sound)
		{
			return GameObject.Find("Sounds").GetComponents<AudioSource>().Any(source => source.clip.name == sound);
		}

		internal static float variable(string name)
		{
			return (float)GameContext.logicManager.getVariable(Str.create(name)).getValue();
		}

		private static void unbind(GameEntity entity)
		{
			EntityUtils.getGameObjectDescriptor(entity).unbind(entity);
		}

		/// <summary>An action loaded from its data as a feature's list loads it.</summary>
		private static ActionBase action(string json)
		{
			return ActionFabric.loadFromJson(new JsonSerializer(JSONNode.Parse(json)));
		}

		private static EELevelObject start()
		{
			Frames.start();
			return Frames.loadLevel("Data/Levels/level004");
		}

		[Fact]
		public void SelectorMarksTheLampWithItsDescriptionUntilItIsClickedOrUnbound()
		{
			EELevelObject level = start();
			GameEntity lamp = named(level, "lamp");
			Assert.NotNull(view(lamp).getPart(SetSelectorByObjName.str_SetSelectorByObjName));
			Assert.Equal(Str.create("%lamp_hint%"), lamp.getObjectFromBlackboard(SystemStrings.str_descriptionText));
			click(lamp);
			Assert.Null(view(lamp).getPart(SetSelectorByObjName.str_SetSelectorByObjName));

			GameEntity signpost = named(level, "signpost");
			EntityUtils.getGameObjectDescriptor(signpost).getFeature(Str.create("hint")).doActions(signpost);
			Assert.NotNull(view(lamp).getPart(SetSelectorByObjName.str_SetSelectorByObjName));
			unbind(lamp);
			Assert.Null(view(lamp).getPart(SetSelectorByObjName.str_SetSelectorByObjName));
			Assert.Null(lamp.getObjectFromBlackboard(SystemStrings.str_descriptionText));
		}

		[Fact]
		public void ActionsTellWhatWasGainedDoneAndWhereTheDotsAre()
		{
			EELevelObject level = start();
			List<ResourcesAddedEvent> added = new List<ResourcesAddedEvent>();
			List<string> told = new List<string>();
			GameContext.eventBus.registerListener<ResourcesAddedEvent>(evt => added.Add(evt));
			GameContext.eventBus.registerListener<UnitFinishWorkEvent>(evt => told.Add(evt.entity.getComponent<InteractionComponent>(InteractionComponent.TypeId).getName() + " done"));

			GameEntity chest = named(level, "coinchest");
			click(chest);
			Assert.Equal(25f, variable("money"));
			Assert.Equal("money 25", added.Single().resources.Select(resource => resource.getName() + " " + resource.getValue()).Single());
			Assert.Equal(view(chest).transform.position, added.Single().position);

			GameEntity hut = named(level, "hut");
			Assert.Equal(0f, variable("evidence0"));
			EntityUtils.getGameObjectDescriptor(hut).getFeature(SystemStrings.str_workCompleted).doActions(hut, () => told.Add("completed"));
			Assert.Equal(1f, variable("evidence0"));
			Assert.Equal(new[] { "hut done", "completed" }, told);

			GameEntity crane = named(level, "crane");
			Vector3 hook = (Vector3)crane.getObjectFromBlackboard(Str.create("hook"));
			Vector3 bottom = (Vector3)crane.getObjectFromBlackboard(Str.create("base"));
			Assert.Equal(new[] { 0.5f, 6.5f, 0f, 5.2f }, new[] { hook.x, hook.y, bottom.x, bottom.y });
		}

		[Fact]
		public void NestedActionsRunInRoundsAndOnOtherObjects()
		{
			EELevelObject level = start();
			click(named(level, "bell"));
			Assert.Equal(new[] { 1f, 0f }, new[] { variable("food"), variable("stone") });
			Assert.Equal(5, Frames.until(() => variable("food") == 2f));
			Assert.Equal(0f, variable("stone"));
			Assert.Equal(5, Frames.until(() => variable("food") == 3f));
			Assert.Equal(1f, variable("stone"));

			GameEntity lever = named(level, "lever");
			click(lever);
			Assert.Equal(2f, variable("fuel"));
			Assert.All(level.getEntities(1).Where(entity => EntityUtils.getRole(entity) == Str.create("gate")), gate => Assert.False(view(gate).gameObject.activeSelf));
			Assert.True(view(lever).gameObject.activeSelf);
		}

		[Fact]
		public void TheNextActionWaitsForTheBarToFillAndForTheThrownBallToLand()
		{
			EELevelObject level = start();
			GameEntity pump = named(level, "pump");
			click(pump);
			ProgressBarControl bar = (ProgressBarControl)view(pump).getPart(Str.create("delayProgressbar"));
			EngineHost.step(12);
			Assert.Equal(0.5f, bar.getValue(), 1);
			Assert.Equal(0f, variable("evidence1"));
			Assert.InRange(Frames.until(() => variable("evidence1") == 1f), 12, 14);
			Assert.Null(view(pump).getPart(Str.create("delayProgressbar")));

			GameEntity ball = named(level, "ball");
			TransformDataComponent2 place = ball.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId);
			click(ball);
			float top = place.y;
			Assert.InRange(Frames.until(() =>
			{
				top = Mathf.Max(top, place.y);
				return variable("wood") == 1f;
			}), 24, 26);
			// From (-6, 2) to the basket's rim at (-3, 2.8), two units over the straight way halfway.
			Assert.Equal(4.4f, top, 1);
			Assert.Equal(-3f, place.x, 3);
			Assert.Equal(2.8f, place.y, 3);
		}

		[Fact]
		public void EffectsShowOverTheirObjectsAndGo()
		{
			EELevelObject level = start();
			GameEntity stall = named(level, "stall");
			BaseObject carousel = view(stall).getPart(Str.create("iconsCarousel"));
			Assert.Equal(1.2f, carousel.transform.localPosition.y, 3);
			System.Func<string> shown = () => carousel.getChildren().Single(icon => icon.gameObject.activeSelf).name;
			Assert.Equal("sourcesicomoney", shown());
			Frames.until(() => shown() == "sourcesicowood");
			Assert.Equal(25, Frames.until(() => shown() == "sourcesicofood"));
			Assert.Equal(25, Frames.until(() => shown() == "sourcesicomoney"));
			unbind(stall);
			Assert.Null(view(stall).getPart(Str.create("iconsCarousel")));
			Assert.False(carousel.isAlive());

			GameEntity field = named(level, "field");
			click(field);
			ParticlesObject spray = view(field).getChildren().OfType<ParticlesObject>().Single();
			Assert.True(spray.isPlaying());
			Assert.Equal(Str.create("sourcesicowood"), spray.animator);
			Assert.Equal(new Vector3(0.2f, 0.3f, 0f), spray.transform.localPosition);
			Assert.InRange(Frames.until(() => !spray.isAlive()), 24, 26);

			GameEntity beacon = named(level, "beacon");
			System.Func<int> circles = () => view(beacon).getChildren().Count(child => child.name == "circle_green");
			click(beacon);
			EngineHost.step();
			Assert.Equal(1, circles());
			EngineHost.step(40);
			Assert.Equal(2, circles());
			unbind(beacon);
			EngineHost.step(40);
			Assert.Equal(2, circles());

			GameEntity sky = named(level, "sky");
			click(sky);
			BaseObject cloud = view(sky).getChildByName<BaseObject>("cloud");
			System.Func<float> drift = () => cloud.transform.position.x - view(sky).transform.position.x;
			EngineHost.step(25);
			Assert.Equal(1f, drift(), 2);
			EngineHost.step(50);
			Assert.Equal(3f, drift(), 2);
			EngineHost.step(50);
			Assert.Equal(1f, drift(), 2);
		}

		[Fact]
		public void FullThermometerFailsTheLevelButNotOnceItsFeatureIsUnbound()
		{
			EELevelObject level = start();
			GameEntity cabin = named(level, "cabin");
			System.Func<UIWindowBaseObject> failed = () => GameContext.WindowManager.getWindows().Find(window => window.name == "LevelFailedPopup");
			click(cabin);
			ProgressBarControl bar = (ProgressBarControl)view(cabin).getPart(Str.create("thermometer"));
			EngineHost.step(48);
			Assert.Equal(0.5f, bar.getValue(), 1);
			unbind(cabin);
			Assert.Null(view(cabin).getPart(Str.create("thermometer")));
			EngineHost.step(60);
			Assert.Null(failed());

			GameContext.entityManager.bindEntity(cabin);
			click(cabin);
			Assert.InRange(Frames.until(() => failed() != null), 98, 100);
			Assert.Null(view(cabin).getPart(Str.create("thermometer")));
			Assert.True(AppBootstrap.isGamePaused());
			Assert.Equal("The cabin froze.", failed().getChildByName<ni.game.based.text.TextObjectTMP>("reason").GetComponent<TextMesh>().text);
			LevelObject replayed = null;
			GameContext.eventBus.registerListener<LevelLoadedEvent>(evt => replayed = evt.levelObject);
			failed().getChildByName<NIButton>("replay_btn").press();
			Frames.until(() => replayed != null);
			Assert.Equal(4, replayed.getLevelNum());
			Assert.Null(failed());
		}

		[Fact]
		public void AnvilOpensItsRecipeOnceAndShowsTheCraftWindow()
		{
			EELevelObject level = start();
			List<string> opened = new List<string>();
			GameContext.eventBus.registerListener<CraftRecipeOpenEvent>(evt => opened.Add(evt.recipeName));
			CraftCompleteWindow window = (CraftCompleteWindow)GameContext.WindowManager.getWindows().Single(candidate => candidate is CraftCompleteWindow);
			Assert.False(window.isActive());
			GameEntity anvil = named(level, "anvil");
			click(anvil);
			Assert.Equal(new[] { "boat" }, opened);
			Assert.True(GameContext.entityManager.getCraftRecipeByName(Str.create("boat")).isOpenByUser());
			Assert.True(window.isActive());
			window.getChildByName<NIButton>("BackButton").press();
			click(anvil);
			Assert.Single(opened);
			Assert.False(window.isActive());
		}

		[Fact]
		public void ActionsCompleteWhenTheirConditionsFailAndTeleportBackToAWrittenPosition()
		{
			EELevelObject level = start();
			GameEntity lamp = named(level, "lamp");
			Vector2 home = place(lamp);
			int completed = 0;
			string unmet = ", \"conditions\": [ { \"var\": \"lit\", \"value\": \"1\" } ]";
			action("{\"action\": \"popCreateObject\", \"meshName\": \"lamp\"" + unmet + "}").process(null, lamp, () => completed++);
			action("{\"action\": \"teleport\", \"target\": \"crane\"" + unmet + "}").process(null, lamp, () => completed++);
			Assert.Equal(home, place(lamp));

			action("{\"action\": \"writeBlackboard\", \"varName\": \"home\", \"varValue\": \"position\"}").process(null, lamp, () => completed++);
			action("{\"action\": \"teleport\", \"target\": \"crane\", \"targetDot\": \"hook\"}").process(null, lamp, () => completed++);
			Assert.Equal(new Vector2(0.5f, 6.5f), place(lamp));
			action("{\"action\": \"teleport\", \"searchBy\": \"position\", \"blackboardKey\": \"home\"}").process(null, lamp, () => completed++);
			Assert.Equal(home, place(lamp));

			ActionBase random = action("{\"action\": \"random\", \"actions\": [ { \"action\": \"changeVariables\", \"variables\": \"food=1\" } ]}");
			for (int i = 0; i < 20; i++)
				random.process(null, lamp, () => completed++);
			Assert.Equal(20f, variable("food"));
			action("{\"action\": \"pushDestroyObject\"}").process(null, lamp, () => completed++);
			Assert.Equal(26, completed);
		}

		[Fact]
		public void SendAllCharactersGivesTheDogsTheSpeed()
		{
			Frames.start();
			EELevelObject level = Frames.play(5);
			action("{\"action\": \"sendAllCharacters\", \"characterRole\": \"dog\", \"targetRole\": \"kennel\", \"speed\": 7}").process(null, named(level, "whistle"), () => { });
			Assert.Equal(7f, named(level, "dog").getComponent<MoveSpeedComponent>(MoveSpeedComponent.TypeId).speedProvider());
		}

		[Fact]
		public void SendCharacterGoesToTheDotOfTheTargetItChose()
		{
			Frames.start();
			EELevelObject level = Frames.play(2);
			GameEntity clock = named(level, "clock");
			action("{\"action\": \"insertBrain\", \"brain\": \"idle\"}").process(null, clock, () => { });
			ActionBase send = action("{\"action\": \"sendCharacter\", \"searchBy\": \"label\", \"target\": \"goal\", \"alternative\": \"spare\", \"alternativeDot\": \"interaction\", \"ignoreSpots\": true, \"characterSequence\": \"idle0\"}");
			System.Func<float> sentToY = () =>
			{
				send.process(null, clock, () => { });
				return clock.getComponent<PathFollowerComponent>(PathFollowerComponent.TypeId).myPath.Last().y;
			};
			action("{\"action\": \"addLabel\", \"label\": \"spare\"}").process(null, named(level, "house"), () => { });
			action("{\"action\": \"addLabel\", \"label\": \"goal\"}").process(null, named(level, "well"), () => { });
			// The tree stands in the way to the well: the house, at its interaction dot (0.5 below it).
			Assert.Equal(-2f, sentToY(), 3);
			action("{\"action\": \"removeLabel\", \"label\": \"goal\"}").process(null, named(level, "well"), () => { });
			Assert.Equal(-2f, sentToY(), 3);
			// The house a goal itself: its own place, the run before with no goal notwithstanding.
			action("{\"action\": \"addLabel\", \"label\": \"goal\"}").process(null, named(level, "house"), () => { });
			Assert.Equal(-1.5f, sentToY(), 3);
		}
	}
}
