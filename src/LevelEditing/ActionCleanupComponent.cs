using System.Collections.Generic;
using a;
using Behaviours;
using ni.game.logic;
using ni.game.logic.features;
using Synchronization;

namespace LevelEditing
{
	/// <summary>
	/// Binds an entity to its object's descriptor, and keeps what each bound feature must undo when
	/// it is unbound.
	/// </summary>
	public class ActionCleanupComponent : ComponentKey
	{
		public static readonly int TypeId = ComponentTypeKey.forType(typeof(ActionCleanupComponent)).getId();
		public GameObjectDescriptor myGameObjectDescriptor;

		/// <summary>The descriptor the entity is bound to (the same as myGameObjectDescriptor).</summary>
		public GameObjectDescriptor myDescriptor { get { return myGameObjectDescriptor; } }
		private readonly Dictionary<FeatureBase, List<ActionCallback>> myCleanups = new Dictionary<FeatureBase, List<ActionCallback>>();

		public void addForCleanup(FeatureBase feature, ActionCallback cleanup)
		{
			List<ActionCallback> cleanups;
			if (!myCleanups.TryGetValue(feature, out cleanups))
				myCleanups.Add(feature, cleanups = new List<ActionCallback>());
			cleanups.Add(cleanup);
		}

		/// <summary>Runs, and forgets, what the feature left to undo.</summary>
		public void updateCleanupStateForFeature(FeatureBase feature)
		{
			List<ActionCallback> cleanups;
			if (!myCleanups.TryGetValue(feature, out cleanups))
				return;
			myCleanups.Remove(feature);
			foreach (ActionCallback cleanup in cleanups)
				cleanup();
		}

		public override void Reset()
		{
			myGameObjectDescriptor = null;
			myCleanups.Clear();
		}
	}
}
