using System;
using App.Settings;
using ni.animation;
using ni.core;
using ni.game.based;
using ni.game.logic;
using ni.game.logic.actions;
using ni.serialization;
using ni.utils.str;
using rescueteam.logic.features;
using UnityEngine;

namespace Program.Tests
{
	/// <summary>
	/// Test helper standing in for the boot manager: a fresh scene whose boot object gives the data
	/// model and runs the game's per-frame updates in the boot manager's order; and helpers to click
	/// objects and to step frames until something holds.
	/// </summary>
	public class Frames : MonoBehaviour, IBootManager
	{
		private DataModel myDataModel;

		public DataModel getGameDataModel()
		{
			if (myDataModel == null)
			{
				myDataModel = new DataModel();
				JsonSerializer.unSerializeAsText("Config/dataModel", myDataModel);
			}
			return myDataModel;
		}

		private void Update()
		{
			Trigger.syncCheckTriggers();
			GameContext.update();
			TweenManager.update();
		}

		/// <summary>
		/// A fresh scene with the boot's setup: the game going on, preferences in a new folder of their
		/// own, data model, the game's actions, animators, objects' descriptors, level type.
		/// </summary>
		public static void start()
		{
			EngineHost.reset();
			a.AppBootstrap.setGamePaused(false);
			Application.persistentDataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "ProgramTests", System.Guid.NewGuid().ToString("N"));
			GameContext.Preferences.load();
			ActionFabric.registerAction(Str.create("addPart"), new AddPartAction());
			ActionFabric.registerAction(Str.create("changePart"), new ChangePartAction());
			GameContext.setBootManager(new GameObject("TestBoot").AddComponent<Frames>());
			AnimatorRegistry.loadRegistry();
			AnimatorRegistry.loadObjectsData();
			GameContext.levelManager.setLevelObjectType(typeof(EELevelObject));
		}

		/// <summary>Loads the level and steps until LevelLoadedEvent has come.</summary>
		public static LevelObject load(string path, bool directFile = false)
		{
			LevelObject loaded = null;
			ni.events.IListenerHolder holder = GameContext.eventBus.registerListener<LevelLoadedEvent>(evt => loaded = evt.levelObject);
			GameContext.levelManager.loadLevelAsync(ni.utils.str.Str.create(path), 0, true, directFile);
			until(() => loaded != null);
			holder.unlisten();
			return loaded;
		}

		/// <summary>Loads the level and steps on until its objects are set up.</summary>
		public static EELevelObject loadLevel(string path, bool directFile = false)
		{
			LevelObject loaded = load(path, directFile);
			EngineHost.step(2);
			return (EELevelObject)loaded;
		}

		public static void click(Component target)
		{
			Vector3 screen = Camera.main.WorldToScreenPoint(target.transform.position);
			EngineHost.click(screen.x, screen.y);
		}

		/// <summary>Steps frames until the condition holds (at most the limit); gives the frames stepped.</summary>
		public static int until(Func<bool> condition, int limit = 500)
		{
			int frames = 0;
			while (!condition())
			{
				if (++frames > limit)
					throw new TimeoutException("condition not met in " + limit + " frames");
				EngineHost.step();
			}
			return frames;
		}
	}
}
