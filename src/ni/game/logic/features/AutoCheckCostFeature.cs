/*
 * On bind, one shared check is subscribed to every resource variable the cost names. The
 * subscriptions are kept in the entity's work state under a private key so that unbind can drop
 * them. The first check that finds the cost covered drops them itself and then runs the actions.
 */
using System.Collections.Generic;
using App.Settings;
using Behaviours;
using LevelEditing;
using ni.utils.calc;
using ni.utils.str;
using Synchronization;

namespace ni.game.logic.features
{
	/// <summary>
	/// Runs its actions as soon as the resources cover its cost, checking whenever one of the cost's
	/// resources changes; it runs once per binding.
	/// </summary>
	public class AutoCheckCostFeature : FeatureBase
	{
		private static readonly Str str_AutoCheckCostFeatureData = Str.create("AutoCheckCostFeatureData");

		public override void bind(GameEntity entity)
		{
			base.bind(entity);
			WorkState state = entity.getComponent<WorkState>(WorkState.TypeId);
			Dictionary<CalcVarBase, ulong> listeners = new Dictionary<CalcVarBase, ulong>();
			ActionCallback check = null;
			check = () =>
			{
				if (!canDoActions())
					return;
				// The listeners go before the actions run, so no later change, including one the
				// actions make, calls check again.
				stopListening(listeners);
				doActions(entity);
			};
			foreach (CalcVarBase cost in getCost())
			{
				CalcVarBase resource = GameContext.logicManager.getVariable(cost.getName());
				// Cost entries naming the same resource share one listener; a second Add of that
				// key would throw.
				if (!listeners.ContainsKey(resource))
					listeners.Add(resource, resource.addValueListener((variable, oldValue, newValue) => check()));
			}
			state.values.set(str_AutoCheckCostFeatureData, listeners);
			// Checks at once, so a cost already covered at bind runs without waiting for a change.
			check();
		}

		private static void stopListening(Dictionary<CalcVarBase, ulong> listeners)
		{
			foreach (KeyValuePair<CalcVarBase, ulong> listener in listeners)
				listener.Key.removeValueListener(listener.Value);
			listeners.Clear();
		}

		public override void unbind(GameEntity entity)
		{
			base.unbind(entity);
			WorkState state = entity.getComponent<WorkState>(WorkState.TypeId);
			Dictionary<CalcVarBase, ulong> listeners = state.values.get(str_AutoCheckCostFeatureData) as Dictionary<CalcVarBase, ulong>;
			if (listeners != null)
			{
				// After the check has fired, the dictionary is already empty, so this only removes
				// the stored entry.
				stopListening(listeners);
				state.values.remove(str_AutoCheckCostFeatureData);
			}
		}
	}
}
