using System.Collections.Generic;
using ni.events;
using ni.utils.calc;
using UnityEngine;

namespace ni.game.gameresources.events
{
	/// <summary>
	/// Sent when resources have been gained, with the amounts and the place they went to.
	/// </summary>
	public class ResourcesAddedEvent : AbstractEvent
	{
		public readonly List<CalcVarBase> resources;
		public readonly Vector3 position;

		public ResourcesAddedEvent(List<CalcVarBase> resources, Vector3 position)
		{
			this.resources = resources;
			this.position = position;
		}
	}
}
