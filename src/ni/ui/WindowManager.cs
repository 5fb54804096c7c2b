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

		/// <summary>The open windows, oldest first.</summary>
		public List<UIWindowBaseObject> getWindows()
		{
			return new List<UIWindowBaseObject>(myWindows);
		}

		/// <summary>Closes the windows of the screen; the top system windows stay over every screen.</summary>
		public void removeAllWindows()
		{
			foreach (UIWindowBaseObject window in myWindows.ToArray())
				if (window.windowType != WindowType.SystemTop)
					window.destroy();
		}
	}
}
