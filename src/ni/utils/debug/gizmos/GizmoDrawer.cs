using System.Runtime.CompilerServices;
using ni.game.based;
using UnityEngine;

namespace ni.utils.debug.gizmos
{
	/// <summary>
	/// The colours objects' outlines are drawn in when gizmos are shown; nothing is drawn here.
	/// </summary>
	public static class GizmoDrawer
	{
		private static readonly ConditionalWeakTable<BaseObject, object> myColors = new ConditionalWeakTable<BaseObject, object>();

		/// <summary>Draws the object's outline in the colour: the colour is kept.</summary>
		public static void drawGizmos(this BaseObject obj, Color color)
		{
			myColors.AddOrUpdate(obj, color);
		}
	}
}
