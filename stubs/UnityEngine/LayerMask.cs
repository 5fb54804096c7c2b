// Stand-in for the Unity engine: the project's layer names. The engine's built-in layers keep their
// numbers; any other name gets the next free user layer the first time it is asked for.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct LayerMask
	{
		private static readonly Dictionary<string, int> myLayers = new Dictionary<string, int>
		{
			{ "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }
		};

		public static int NameToLayer(string layerName)
		{
			lock (myLayers)
			{
				int layer;
				if (!myLayers.TryGetValue(layerName, out layer))
				{
					layer = 8 + myLayers.Count - 5;
					if (layer > 31)
						return -1;
					myLayers.Add(layerName, layer);
				}
				return layer;
			}
		}
	}
}
