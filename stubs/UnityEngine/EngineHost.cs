// Not part of the Unity API: the stand-in's own driver. It keeps the object tree, runs the frame
// loop that the engine runs (script messages, mouse messages to colliders, destroys at frame end),
// takes input for the next frames and prints the screen as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class EngineHost
	{
		/// <summary>Milliseconds of game time per frame.</summary>
		public const int FrameMilliseconds = 20;

		internal static readonly List<GameObject> roots = new List<GameObject>();
		private static readonly List<Object> myDestroyQueue = new List<Object>();
		private static readonly List<string> myLabels = new List<string>();
		private static readonly List<string> myErrors = new List<string>();
		private static readonly HashSet<KeyCode> myNextHeld = new HashSet<KeyCode>();
		private static Vector3 myNextMouse;
		private static GameObject myHovered;
		private static GameObject myMouseDownOn;

		static EngineHost()
		{
			Debug.logged += (type, text) =>
			{
				if (type == LogType.Error || type == LogType.Exception)
					myErrors.Add(text);
			};
			SceneManager.reset();
		}

		/// <summary>Errors and exceptions logged since the last reset.</summary>
		public static List<string> errors
		{
			get { return myErrors; }
		}

		/// <summary>
		/// Starts a new empty scene as the engine opens one: every object is destroyed, time and input
		/// start over, and a "Main Camera" (orthographic, 12.8 units from the middle to the top, at z -1000) is created,
		/// kept over scene loads.
		/// </summary>
		public static void reset()
		{
			foreach (GameObject root in roots.ToArray())
				Object.DestroyImmediate(root);
			roots.Clear();
			myDestroyQueue.Clear();
			myErrors.Clear();
			myLabels.Clear();
			Input.held.Clear();
			Input.pressed.Clear();
			Input.released.Clear();
			myNextHeld.Clear();
			Input.mousePosition = myNextMouse = Vector3.zero;
			myHovered = myMouseDownOn = null;
			Time.deltaTime = Time.time = Time.realtimeSinceStartup = 0f;
			Time.frameCount = 0;
			SceneManager.reset();
			GameObject camera = new GameObject("Main Camera");
			camera.tag = "MainCamera";
			camera.transform.position = new Vector3(0f, 0f, -1000f);
			camera.AddComponent<Camera>().orthographicSize = 12.8f;
			Object.DontDestroyOnLoad(camera);
		}

		public static void setMousePosition(float x, float y)
		{
			myNextMouse = new Vector3(x, y, 0f);
		}

		/// <summary>Holds (true) or lets go (false) a key or a mouse button (KeyCode.Mouse0...) from the next frame on.</summary>
		public static void setKey(KeyCode key, bool down)
		{
			if (down)
				myNextHeld.Add(key);
			else
				myNextHeld.Remove(key);
		}

		/// <summary>A left click at the screen point: pressed on the next frame, let go on the one after.</summary>
		public static void click(float x, float y)
		{
			setMousePosition(x, y);
			setKey(KeyCode.Mouse0, true);
			step();
			setKey(KeyCode.Mouse0, false);
			step();
		}

		public static void step(int frames = 1)
		{
			for (int i = 0; i < frames; i++)
				frame();
		}

		private static void frame()
		{
			Time.frameCount++;
			Time.deltaTime = FrameMilliseconds / 1000f;
			Time.time = Time.frameCount * FrameMilliseconds / 1000f;
			Time.realtimeSinceStartup = Time.time;
			applyInput();

			List<MonoBehaviour> behaviours = activeBehaviours();
			foreach (MonoBehaviour behaviour in behaviours)
			{
				if (!behaviour.myStarted && behaviour.isActiveAndEnabled)
				{
					behaviour.myStarted = true;
					behaviour.sendMessage("Start");
				}
			}
			foreach (MonoBehaviour behaviour in behaviours)
				if (behaviour.myStarted && behaviour.isActiveAndEnabled)
					behaviour.sendMessage("Update");
			sendMouseMessages();
			foreach (MonoBehaviour behaviour in behaviours)
				if (behaviour.myStarted && behaviour.isActiveAndEnabled)
					behaviour.sendMessage("LateUpdate");
			myLabels.Clear();
			foreach (MonoBehaviour behaviour in activeBehaviours())
				if (behaviour.isActiveAndEnabled)
					behaviour.sendMessage("OnGUI");
			foreach (Object obj in myDestroyQueue.ToArray())
				Object.DestroyImmediate(obj);
			myDestroyQueue.Clear();
		}

		private static void applyInput()
		{
			Input.pressed.Clear();
			Input.released.Clear();
			foreach (KeyCode key in myNextHeld)
				if (!Input.held.Contains(key))
					Input.pressed.Add(key);
			foreach (KeyCode key in Input.held)
				if (!myNextHeld.Contains(key))
					Input.released.Add(key);
			Input.held.Clear();
			Input.held.UnionWith(myNextHeld);
			Input.mousePosition = myNextMouse;
		}

		/// <summary>OnMouseEnter/Over/Exit/Down/Up/UpAsButton go to the object whose collider is nearest under the mouse.</summary>
		private static void sendMouseMessages()
		{
			Camera camera = Camera.main;
			GameObject hit = null;
			if (camera != null)
			{
				RaycastHit[] hits = Physics.RaycastAll(camera.ScreenPointToRay(Input.mousePosition));
				if (hits.Length > 0)
					hit = hits[0].collider.gameObject;
			}
			if (!ReferenceEquals(hit, myHovered))
			{
				send(myHovered, "OnMouseExit");
				myHovered = hit;
				send(hit, "OnMouseEnter");
			}
			send(hit, "OnMouseOver");
			if (Input.GetMouseButtonDown(0))
			{
				myMouseDownOn = hit;
				send(hit, "OnMouseDown");
			}
			if (Input.GetMouseButtonUp(0) && myMouseDownOn != null)
			{
				GameObject target = myMouseDownOn;
				myMouseDownOn = null;
				send(target, "OnMouseUp");
				if (ReferenceEquals(target, hit))
					send(target, "OnMouseUpAsButton");
			}
		}

		private static void send(GameObject target, string message)
		{
			if (target == null)
				return;
			foreach (MonoBehaviour behaviour in target.GetComponents<MonoBehaviour>())
				if (behaviour.isActiveAndEnabled)
					behaviour.sendMessage(message);
		}

		/// <summary>Sends a message with one argument to every active script (OnApplicationFocus, OnApplicationPause...).</summary>
		public static void broadcast(string message, object argument)
		{
			foreach (MonoBehaviour behaviour in activeBehaviours())
				behaviour.sendMessage(message, argument);
		}

		private static List<MonoBehaviour> activeBehaviours()
		{
			List<MonoBehaviour> result = new List<MonoBehaviour>();
			foreach (GameObject gameObject in allObjects())
				if (gameObject.activeInHierarchy)
					result.AddRange(gameObject.GetComponents<MonoBehaviour>());
			return result;
		}

		/// <summary>Every live object, in tree order.</summary>
		internal static List<GameObject> allObjects()
		{
			List<GameObject> result = new List<GameObject>();
			foreach (GameObject root in roots.ToArray())
				collect(root.transform, result);
			return result;
		}

		private static void collect(Transform transform, List<GameObject> result)
		{
			result.Add(transform.gameObject);
			for (int i = 0; i < transform.childCount; i++)
				collect(transform.GetChild(i), result);
		}

		internal static void addRoot(GameObject gameObject)
		{
			if (!roots.Contains(gameObject))
				roots.Add(gameObject);
		}

		internal static void removeRoot(GameObject gameObject)
		{
			roots.Remove(gameObject);
		}

		internal static void queueDestroy(Object obj)
		{
			if (!myDestroyQueue.Contains(obj))
				myDestroyQueue.Add(obj);
		}

		internal static void addLabel(Rect position, string text)
		{
			myLabels.Add(string.Format(CultureInfo.InvariantCulture, "[GUI ({0:0.##}, {1:0.##})] {2}", position.x, position.y, text));
		}

		/// <summary>
		/// The active objects in tree order, one line each: indented by depth, name, world position and
		/// any text; then the GUI labels of the last frame.
		/// </summary>
		public static string printScreen()
		{
			StringBuilder result = new StringBuilder();
			foreach (GameObject root in roots.ToArray())
				print(root.transform, 0, result);
			foreach (string label in myLabels)
				result.Append(label).Append('\n');
			return result.ToString();
		}

		private static void print(Transform transform, int depth, StringBuilder result)
		{
			GameObject gameObject = transform.gameObject;
			if (!gameObject.activeSelf)
				return;
			result.Append(' ', depth * 2).Append(gameObject.name).Append(' ').Append(transform.position);
			TextMesh text = gameObject.GetComponent<TextMesh>();
			if (text != null && !string.IsNullOrEmpty(text.text))
				result.Append(" \"").Append(text.text).Append('"');
			result.Append('\n');
			for (int i = 0; i < transform.childCount; i++)
				print(transform.GetChild(i), depth + 1, result);
		}
	}
}
