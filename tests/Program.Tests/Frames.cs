using App.Settings;
using UnityEngine;

namespace Program.Tests
{
	/// <summary>
	/// Test helper: a fresh scene whose boot object runs the game's per-frame update, as the boot
	/// manager does, and clicks on objects by their world position.
	/// </summary>
	public class Frames : MonoBehaviour
	{
		private void Update()
		{
			GameContext.update();
		}

		public static void start()
		{
			EngineHost.reset();
			new GameObject("TestBoot").AddComponent<Frames>();
		}

		public static void click(Component target)
		{
			Vector3 screen = Camera.main.WorldToScreenPoint(target.transform.position);
			EngineHost.click(screen.x, screen.y);
		}
	}
}
