using System.Collections.Generic;
using ni.utils;
using UnityEngine;

namespace f
{
	/// <summary>
	/// A part of the level editor: it keeps the handlers that undo what it set up (listeners it
	/// registered), and destroy runs them.
	/// </summary>
	public class BaseEditorObject
	{
		private readonly object myOwner;
		private readonly List<HookHandler> myHandlers = new List<HookHandler>();

		public BaseEditorObject(object owner)
		{
			myOwner = owner;
		}

		/// <summary>Keeps the handler, to run when the object is destroyed (the owner is who asked).</summary>
		public void addHandler(HookHandler handler, object owner)
		{
			myHandlers.Add(handler);
		}

		public void destroy()
		{
			foreach (HookHandler handler in myHandlers.ToArray())
				handler();
			myHandlers.Clear();
		}

		/// <summary>Where a dot's spot is being dragged to; a plain editor object does nothing with it.</summary>
		public void onDotSpotMoved(Vector3 position)
		{
		}
	}
}
