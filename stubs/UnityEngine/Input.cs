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

		/// <summary>
		/// The characters typed this frame: the letter, digit and space keys pressed (capitals while
		/// a shift key is held), '\b' for Backspace and '\n' for Return.
		/// </summary>
		public static string inputString
		{
			get
			{
				bool shift = held.Contains(KeyCode.LeftShift) || held.Contains(KeyCode.RightShift);
				System.Text.StringBuilder typed = new System.Text.StringBuilder();
				foreach (KeyCode key in pressed)
				{
					if (key >= KeyCode.A && key <= KeyCode.Z)
						typed.Append((char)((shift ? 'A' : 'a') + (key - KeyCode.A)));
					else if (key >= KeyCode.Alpha0 && key <= KeyCode.Alpha9)
						typed.Append((char)('0' + (key - KeyCode.Alpha0)));
					else if (key == KeyCode.Space)
						typed.Append(' ');
					else if (key == KeyCode.Backspace)
						typed.Append('\b');
					else if (key == KeyCode.Return)
						typed.Append('\n');
				}
				return typed.ToString();
			}
		}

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
