using System;
using App.Settings;
using ni.core;
using ni.game.logic;
using ni.serialization;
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

		public static void start()
		{
			EngineHost.reset();
			GameContext.setBootManager(new GameObject("TestBoot").AddComponent<Frames>());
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
