/*
 * Checks how the level manager loads levels and windows: the events fired and their order, the new
 * scene, layer depths, start values and star times, fading with the shade window, level triggers,
 * level numbers from paths, and weather. Listeners added with record append to one event list, and
 * stopRecording unlistens all of them. xUnit makes a new instance for each test, so both lists
 * start empty in every test.
 */
using System.Collections.Generic;
using System.Linq;
using App.Settings;
using ni.events;
using ni.game.based;
using ni.game.gameresources.events;
using ni.game.logic;
using ni.ui;
using ni.utils.str;
using e;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Program.Tests
{
	public class LevelTests
	{
		/// <summary>
		/// Events in the order they were fired, shared by every listener this test adds.
		/// </summary>
		private readonly List<AbstractEvent> myEvents = new List<AbstractEvent>();
		private readonly List<IListenerHolder> myHolders = new List<IListenerHolder>();

		/// <summary>
		/// Adds a listener for T that appends to myEvents, and keeps the holder so stopRecording
		/// can remove it.
		/// </summary>
		private void record<T>() where T : AbstractEvent
		{
			myHolders.Add(GameContext.eventBus.registerListener<T>(evt => myEvents.Add(evt)));
		}

		private List<string> recorded()
		{
			// Names each event for order checks. Action events use their ACTION, scene loads
			// become LoadSceneEvent with True or False from isStarted, and any other event uses
			// its type name.
			return myEvents.Select(evt => evt is ActionEvent action ? action.ACTION : evt is LoadSceneEvent load ? "LoadSceneEvent " + load.isStarted : evt.GetType().Name).ToList();
		}

		private static LevelObject load(string path)
		{
			return Frames.load(path);
		}

		private void stopRecording()
		{
			myHolders.ForEach(holder => holder.unlisten());
		}

		[Fact]
		public void LevelLoadsIntoANewSceneWithItsLayersAndStartValues()
		{
			Frames.start();
			foreach (System.Type type in new[] { typeof(ActionEvent), typeof(LevelUnLoadedEvent), typeof(LoadSceneEvent), typeof(ResourceSetEvent), typeof(LevelLoadedEvent) })
				typeof(LevelTests).GetMethod("record", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).MakeGenericMethod(type).Invoke(this, null);

			LevelObject level = load("Data/Levels/level001");
			stopRecording();

			// The old level unloads, the scene load starts and finishes, the two start resources
			// are set, and only then is the level reported loaded.
			Assert.Equal(new[] { "beforeLevelUnLoaded", "LevelUnLoadedEvent", "LoadSceneEvent True", "LoadSceneEvent False", "ResourceSetEvent", "ResourceSetEvent", "LevelLoadedEvent" }, recorded());
			Assert.Equal(new[] { "money=100", "wood=20" }, myEvents.OfType<ResourceSetEvent>().Select(evt => evt.RESOURCE_NAME + "=" + evt.VALUE));
			Assert.Same(level, myEvents.OfType<LevelLoadedEvent>().Single().levelObject);
			Assert.Equal("LevelObjects", level.name);
			Assert.Equal(1, level.getLevelNum());
			Assert.Equal(Str.create("The first rescue"), level.getLevelString(Str.create("levelName")));
			Assert.Same(Str.Empty, level.getLevelString(Str.create("noSuchString")));
			// The first player plays as a newbie, who has more time for three stars.
			Assert.Equal(60000f + GameConfig.NewbieMode3StarsExtraTime(), level.getLevel3StarsTime());
			Assert.Equal(94500f, level.getLevel2StarsTime());
			Assert.Equal(126000f, level.getLevelMaxTime());
			Assert.Matches("^scene[0-9]+$", SceneManager.GetActiveScene().name);
			Assert.Equal(900f, level.transform.position.z);
			// Background, grid and foreground layers sit at z 900, 750 and 600, so a later layer
			// has a lower z.
			Assert.Equal(new[] { 900f, 750f, 600f }, new[] { level.BackgroundLayer, level.GridgroundLayer, level.ForegroundLayer }.Select(layer => layer.transform.position.z));
			Assert.Same(level.GridgroundLayer, level.getGridLayer());
			Assert.Contains(level, GameContext.windowManager.getWindows());

			Assert.False(LevelManager.InLevel);
			// InLevel turns true 25 frames after the load, not at once.
			Assert.Equal(25, Frames.until(() => LevelManager.InLevel));

			string firstScene = SceneManager.GetActiveScene().name;
			myEvents.Clear();
			record<LevelLoadedEvent>();
			LevelObject second = load("Data/Levels/level003");
			stopRecording();
			// One more step lets the first level be destroyed.
			EngineHost.step();
			Assert.False(level.isAlive());
			Assert.Same(second, GameObject.Find("LevelObjects").GetComponent<LevelObject>());
			// The second load's scene number is the first one's plus one, for example scene7
			// followed by scene8.
			Assert.Equal("scene" + (int.Parse(firstScene.Substring(5)) + 1), SceneManager.GetActiveScene().name);
			Assert.Equal(3, second.getLevelNum());
		}

		[Fact]
		public void WindowPathLoadsAsTheScreen()
		{
			Frames.start();
			record<UIWindowLoadedEvent>();
			GameContext.levelManager.loadLevelOrWindow(Str.create("Data/Windows/mainMenuStandard"));
			Frames.until(() => myEvents.Count > 0);
			stopRecording();

			UIWindowLoadedEvent loaded = (UIWindowLoadedEvent)myEvents.Single();
			// Same passes only because both Str.create calls give the same object.
			Assert.Same(Str.create("Data/Windows/mainMenuStandard"), loaded.windowPath);
			Assert.Equal("LevelObjects", loaded.windowObject.name);
			Assert.Equal(WindowType.Main, loaded.windowObject.windowType);
			Assert.Equal(900f, loaded.windowObject.transform.position.z);
			Assert.Contains("\"Play\"", EngineHost.printScreen());
			// The window's path is remembered as the previous state path.
			Assert.Same(Str.create("Data/Windows/mainMenuStandard"), GameContext.levelManager.getPreviousStatePath());
		}

		[Fact]
		public void WithFadingTheLevelLoadsAfterTheShadeAndTheUnshadeHidesIt()
		{
			Frames.start();
			GameContext.levelManager.fadingOn();
			record<LevelUnLoadedEvent>();
			record<LevelLoadedEvent>();
			GameContext.levelManager.loadLevelAsync(Str.create("Data/Levels/level001"), 0);
			TweenColor tint = GameContext.levelManager.getShadeWindow().GetComponentInChildren<TweenColor>();
			Assert.Empty(myEvents);
			// With fading on, no unload or load event fires for 24 frames. The first one fires on
			// the 25th frame, when the shade tint's alpha has reached 1.
			Assert.Equal(25, Frames.until(() => myEvents.Count > 0));
			Assert.Equal(1f, tint.alpha, 3);
			Frames.until(() => myEvents.OfType<LevelLoadedEvent>().Any());
			stopRecording();

			// The boot unshades the loaded level in 0.5 s.
			UIWindowBaseObject shade = GameContext.levelManager.getShadeWindow();
			Assert.True(shade.gameObject.activeSelf);
			// 20 to 26 frames, around the 25 that 0.5 s takes at 20 ms a frame.
			Assert.InRange(Frames.until(() => !shade.gameObject.activeSelf), 20, 26);
			Assert.Equal(0f, shade.GetComponentInChildren<TweenColor>().alpha);
		}

		[Fact]
		public void ALevelChosenWhileTheMapUnshadesIsUnshadedToo()
		{
			Frames.start();
			UIWindowBaseObject map = Frames.press("play_btn");
			UIWindowBaseObject shade = GameContext.levelManager.getShadeWindow();
			// The shade is still up when the level is chosen, yet the level still clears it,
			// ending at alpha 0.
			Assert.True(shade.gameObject.activeSelf);
			Frames.click(map.getChildByName<ni.game.based.ui.NIButton>("level1_btn"));
			Frames.until(() => Frames.screen() is rescueteam.RescueTeamLevel);
			Assert.True(shade.gameObject.activeSelf);
			Frames.until(() => !shade.gameObject.activeSelf);
			Assert.Equal(0f, shade.GetComponentInChildren<TweenColor>().alpha);
		}

		[Fact]
		public void LevelTriggerFiresItsActionWhenItsConditionComesTrue()
		{
			Frames.start();
			record<TriggerCompletedEvent>();
			LevelObject level = load("Data/Levels/level001");
			ni.serialization.JsonSerializer written = new ni.serialization.JsonSerializer();
			level.serialize(written);
			// Trigger 0, as saved, has condition money >= 150 and action levelCompleted.
			Assert.Equal(new[] { "money >= 150", "levelCompleted" }, new[] { "condition", "action" }.Select(key => written.getArray("triggers").getItem(0).getString(key, null)));
			EngineHost.step(2);
			ni.utils.calc.CalcVarBase money = GameContext.logicManager.getVariable(Str.create("money"));
			money.setValue(149f);
			EngineHost.step(2);
			Assert.Empty(myEvents.OfType<TriggerCompletedEvent>());
			// 149 does not fire the trigger and 150 does. Going on to 200 does not fire it again,
			// so exactly one TriggerCompletedEvent is recorded.
			money.setValue(150f);
			EngineHost.step();
			money.setValue(200f);
			EngineHost.step();
			stopRecording();
			Assert.Equal("levelCompleted", myEvents.OfType<TriggerCompletedEvent>().Single().TRIGGER_ACTION);
		}

		[Fact]
		public void LevelPathsAndNumbers()
		{
			Assert.Equal(25, LevelManager.getLevelNumFromPath("w2/level5"));
			Assert.Equal(12, LevelManager.getLevelNumFromPath("Data/Levels/level012"));
			// A path with no number gives 0.
			Assert.Equal(0, LevelManager.getLevelNumFromPath("Data/Levels/tutorial"));
			LevelObject level = BaseObject.createObject<LevelObject>();
			// setLevelNum rejects 0 and negatives with this exception type.
			Assert.Throws<a.NullArgumentException>(() => level.setLevelNum(0));
			Assert.Throws<a.NullArgumentException>(() => level.setLevelNum(-1));
			level.setLevelNum(7);
			Assert.Equal(7, level.getLevelNum());
		}

		[Fact]
		public void RainyLevelRainsInTheGridLayerWithItsSound()
		{
			Frames.start();
			LevelObject level = load("Data/Levels/level003");
			ParticlesObject rain = level.GridgroundLayer.getChildByName<ParticlesObject>("rain");
			Assert.NotNull(rain);
			Assert.True(rain.loop);
			Assert.True(rain.isPlaying());
			Assert.Equal(Str.create("partrain"), rain.animator);
			// The rain sits at local z -150, so it is nearer than the grid layer's own objects.
			Assert.Equal(new Vector3(0, 14, -150), rain.transform.localPosition);
			AudioSource sound = GameObject.Find("Sounds").GetComponents<AudioSource>().Last(s => s.clip.name == "rain");
			Assert.True(sound.loop && sound.isPlaying);
			level.stopWeather();
			Assert.False(rain.loop);
			Assert.False(sound.isPlaying);
			// Level 1 has no rain child.
			Assert.Null(load("Data/Levels/level001").GridgroundLayer.getChildByName<ParticlesObject>("rain"));
		}
	}
}
