using System.Collections.Generic;
using ni.events;
using ni.utils.calc;
using UnityEngine;

namespace ni.game.gameresources.events
{
	/// <summary>
	/// Sent when resources have been spent, with the amounts and the place they went from.
	/// </summary>
	public class ResourcesRemovedEvent : AbstractEvent
	{
		public readonly List<CalcVarBase> resources;
		public readonly Vector3 position;

		public ResourcesRemovedEvent(List<CalcVarBase> resources, Vector3 position)
		{
			this.resources = resources;
			this.position = position;
		}
	}
}
