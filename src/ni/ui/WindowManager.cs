using System;
using System.Collections.Generic;
using App.Settings;
using ni.game.based;
using ni.utils;
using ni.utils.str;
using UnityEngine;

namespace ni.ui
{
	/// <summary>
	/// Opens windows by their layout path, through the fabric registered for the path when there is
	/// one, and keeps the open windows. A window shown with a fog comes in front of the windows
	/// showing, over a fog that takes the clicks meant for what lies behind it.
	/// </summary>
	public class WindowManager
	{
		/// <summary>Makes the tween that shows the window.</summary>
		public delegate Tween TweenFabricDelegate(BaseObject window);

		/// <summary>How far in front of the windows showing a window with a fog comes; its fog lies halfway.</summary>
		private const float FogWindowStep = 10f;

		private readonly Dictionary<Str, BaseObjectFabric> myFabrics = new Dictionary<Str, BaseObjectFabric>();
		private readonly List<UIWindowBaseObject> myWindows = new List<UIWindowBaseObject>();
		private readonly HashSet<BaseObject> myKept = new HashSet<BaseObject>();
		private WindowManagerUpdater myUpdater;
		private bool myIsInitialized;

		public void registerWindowFabric(Str path, BaseObjectFabric fabric)
		{
			myFabrics[path] = fabric;
		}

		/// <summary>
		/// Creates the window for the path (not yet loaded): through its fabric, or as the given type.
		/// </summary>
		public UIWindowBaseObject addWindowAsComponent(Str path, Type type)
		{
			BaseObjectFabric fabric;
			UIWindowBaseObject window = myFabrics.TryGetValue(path, out fabric)
				? (UIWindowBaseObject)fabric.create()
				: BaseObject.createObject<UIWindowBaseObject>(type, false);
			string[] parts = path.String.Split('/');
			window.name = parts[parts.Length - 1];
			return window;
		}

		/// <summary>Creates a control of the type under the name, not yet set up: loading its layout sets it up.</summary>
		public T createAsControl<T>(string name) where T : BaseObject
		{
			T control = BaseObject.createObject<T>(null, false);
			control.name = name;
			return control;
		}

		/// <summary>Creates the window for the path, loads its layout (unless its fabric says not to) and shows it.</summary>
		public T openWindow<T>(Str path, WindowType type) where T : UIWindowBaseObject
		{
			UIWindowBaseObject window = addWindowAsComponent(path, typeof(T));
			BaseObjectFabric fabric;
			if (!myFabrics.TryGetValue(path, out fabric) || fabric.isLoadFromFile())
				window.loadFromFile(path);
			addWindow(window, type);
			return (T)window;
		}

		/// <summary>
		/// Opens the window as openWindow does; the tween the fabric makes (when there is one) shows
		/// it, and withFog shows it over a fog.
		/// </summary>
		public T openWindow<T>(Str path, WindowType type, TweenFabricDelegate tweenFabric, bool withFog = false) where T : UIWindowBaseObject
		{
			T window = openWindow<T>(path, type);
			Tween tween = tweenFabric == null ? null : tweenFabric(window);
			if (withFog)
				openWithFog(window, null, tween);
			else if (tween != null)
				tween.start();
			return window;
		}

		/// <summary>Opens the window with the main menu's shading tween, over a fog when asked; hiding it destroys it.</summary>
		public T openWindowWithShadingTween<T>(Str path, WindowType type, bool withFog) where T : UIWindowBaseObject
		{
			if (withFog)
				return openWindowWithFog<T>(path, type, TweenFactory.createShadeShowingTweenForMainMenu);
			T window = openWindow<T>(path, type, TweenFactory.createShadeShowingTweenForMainMenu);
			window.addOnHideDelegate(window.destroy);
			return window;
		}

		/// <summary>Opens the window as openWindow does and shows it over a fog; hiding it destroys it.</summary>
		public T openWindowWithFog<T>(Str path, WindowType type, TweenFabricDelegate tweenFabric = null) where T : UIWindowBaseObject
		{
			T window = openWindow<T>(path, type);
			window.addOnHideDelegate(window.destroy);
			openWithFog(window, null, tweenFabric == null ? null : tweenFabric(window));
			return window;
		}

		/// <summary>
		/// Shows the window in front of the windows showing, over a fog that goes when the window hides
		/// or is destroyed; onShown runs when the tween (if any) has ended.
		/// </summary>
		public void openWithFog<T>(T window, HookHandler onShown, Tween tween) where T : UIWindowBaseObject
		{
			float front = 0f;
			foreach (UIWindowBaseObject other in myWindows)
				if (other != window && other.isAlive() && other.isActive())
					front = Math.Min(front, other.transform.position.z);
			BaseObject fog = createFogScreen(window.windowType);
			TransformUtils.setPositionZ(fog.transform, front - FogWindowStep / 2f);
			TransformUtils.setPositionZ(window.transform, front - FogWindowStep);
			HookHandler removeFog = null;
			removeFog = () =>
			{
				window.removeOnHideDelegate(removeFog);
				fog.destroy();
			};
			window.addOnHideDelegate(removeFog);
			window.addDestroyHandler(fog.destroy);
			window.setActive(true);
			if (tween == null)
			{
				if (onShown != null)
					onShown();
				return;
			}
			if (onShown != null)
				tween.addCompletedHandler(() => onShown());
			tween.start();
		}

		/// <summary>A fog over the whole screen (a window of the type) that takes the clicks on it.</summary>
		public BaseObject createFogScreen(WindowType type)
		{
			UIWindowBaseObject fog = BaseObject.createObject<UIWindowBaseObject>();
			fog.name = "fog";
			BoxCollider blocker = fog.AddComponent<BoxCollider>();
			blocker.size = new Vector3(10000f, 10000f, 0.01f);
			addWindow(fog, type);
			return fog;
		}

		public void addWindow(UIWindowBaseObject window, WindowType type)
		{
			window.windowType = type;
			if (!myWindows.Contains(window))
				myWindows.Add(window);
			window.addDestroyHandler(() => myWindows.Remove(window));
		}

		/// <summary>Whether the mouse's left button went down this frame.</summary>
		public bool isAnyClicked()
		{
			return Input.GetMouseButtonDown(0);
		}

		/// <summary>The nearest collider under the mouse; a hit without a collider when there is none.</summary>
		public RaycastHit getTopCollision()
		{
			Camera camera = Camera.main;
			RaycastHit[] hits = camera == null ? new RaycastHit[0] : Physics.RaycastAll(camera.ScreenPointToRay(Input.mousePosition));
			return hits.Length > 0 ? hits[0] : new RaycastHit();
		}

		/// <summary>The object the collider belongs to, or null.</summary>
		public BaseObject getRegisteredCollider(Collider collider)
		{
			return collider == null ? null : collider.GetComponent<BaseObject>();
		}

		/// <summary>Whether clicks can reach the window: no fog of a window in front of it is up.</summary>
		public bool isWindowAccessibleForEvents(UIWindowBaseObject window)
		{
			foreach (UIWindowBaseObject other in myWindows)
				if (other != window && other.name.StartsWith("fog") && other.isAlive() && other.isActive() && other.transform.position.z < window.transform.position.z)
					return false;
			return true;
		}

		/// <summary>Has the window manager follow the frames: each one with a click sends MouseClickEvent.</summary>
		public void _sys_setup()
		{
			if (myUpdater == null)
			{
				myUpdater = new GameObject("WindowManager").AddComponent<WindowManagerUpdater>();
				UnityEngine.Object.DontDestroyOnLoad(myUpdater.gameObject);
			}
		}

		/// <summary>Lets the frames' input through to the game, once the game has started.</summary>
		public void initialize()
		{
			myIsInitialized = true;
		}

		/// <summary>
		/// Each frame, once the game has started: KeyDownEvent for every key that went down, and
		/// MouseClickEvent when a mouse button did (the left one, or another).
		/// </summary>
		internal void update()
		{
			if (!myIsInitialized)
				return;
			foreach (KeyCode key in myKeys)
				if (Input.GetKeyDown(key))
					App.Settings.GameContext.eventBus.fireEvent(new ni.utils.messages.KeyDownEvent(key));
			if (isAnyClicked() || Input.GetMouseButtonDown(1) || Input.GetMouseButtonDown(2))
				App.Settings.GameContext.eventBus.fireEvent(new ni.utils.messages.MouseClickEvent(isAnyClicked()));
		}

		/// <summary>The keyboard's keys (the mouse buttons left out).</summary>
		private static readonly KeyCode[] myKeys = Array.FindAll((KeyCode[])Enum.GetValues(typeof(KeyCode)), key => key != KeyCode.None && key < KeyCode.Mouse0);

		public bool isAnyControlPressed()
		{
			return Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl);
		}

		public bool isAnyShiftPressed()
		{
			return Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);
		}

		public bool isAnyAltPressed()
		{
			return Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt);
		}

		public bool isKeyPressed(KeyCode key)
		{
			return Input.GetKey(key);
		}

		/// <summary>Whether no collider is under the mouse.</summary>
		public bool isRaycastHitsEmpty()
		{
			return getTopCollision().collider == null;
		}

		/// <summary>The mouse's point on the screen, in pixels from the bottom left.</summary>
		public static Vector3 getMousePoint()
		{
			return Input.mousePosition;
		}

		/// <summary>
		/// Creates a window of the type with no layout and keeps it, without running its onCreated:
		/// the caller builds it and then calls explicitOnCreated.
		/// </summary>
		public T createWindow<T>(WindowType type) where T : UIWindowBaseObject
		{
			T window = BaseObject.createObject<T>(null, false);
			window.name = typeof(T).Name;
			addWindow(window, type);
			return window;
		}

		/// <summary>The open windows, oldest first.</summary>
		public List<UIWindowBaseObject> getWindows()
		{
			return new List<UIWindowBaseObject>(myWindows);
		}

		/// <summary>Closes the windows of the screen; the top system windows and the kept ones stay over every screen.</summary>
		public void removeAllWindows()
		{
			foreach (UIWindowBaseObject window in myWindows.ToArray())
				if (window.windowType != WindowType.SystemTop && !myKept.Contains(window))
					window.destroy();
		}

		/// <summary>Keeps the object over every screen change.</summary>
		public void keep(BaseObject obj)
		{
			myKept.Add(obj);
			obj.addDestroyHandler(() => myKept.Remove(obj));
		}
	}

	/// <summary>Runs the window manager's frame.</summary>
	public class WindowManagerUpdater : MonoBehaviour
	{
		private void Update()
		{
			App.Settings.GameContext.windowManager.update();
		}
	}
}
