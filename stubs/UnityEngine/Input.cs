// Stand-in for the Unity engine: mouse and keyboard state, set by the EngineHost.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		internal static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
		internal static readonly HashSet<KeyCode> released = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get; internal set; }

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return pressed.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return released.Contains(key); }
		public static bool GetMouseButton(int button) { return held.Contains(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return pressed.Contains(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return released.Contains(KeyCode.Mouse0 + button); }

		public static bool anyKey
		{
			get { return held.Count > 0; }
		}

		public static bool anyKeyDown
		{
			get { return pressed.Count > 0; }
		}
	}
}
