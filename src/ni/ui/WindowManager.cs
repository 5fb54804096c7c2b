using System;
using System.Collections.Generic;
using ni.game.based;
using ni.utils.str;
using UnityEngine;

namespace ni.ui
{
	/// <summary>
	/// Opens windows by their layout path, through the fabric registered for the path when there is
	/// one, and keeps the open windows.
	/// </summary>
	public class WindowManager
	{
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
