using System.Collections.Generic;
using ni.serialization;
using ni.utils.str;

namespace ni.game.logic.actions
{
	/// <summary>
	/// Makes actions from data by their "action" name, from the prototypes registered under the names.
	/// </summary>
	public static class ActionFabric
	{
		private static readonly Dictionary<Str, ActionBase> myActions = new Dictionary<Str, ActionBase>();

		static ActionFabric()
		{
			registerAction(SystemStrings.str_changeVariables, new ChangeVariablesAction());
		}

		/// <summary>Registers the prototype under the name; a name registered again takes the new one.</summary>
		public static void registerAction(Str actionName, ActionBase prototype)
		{
			myActions[actionName] = prototype;
		}

		/// <summary>A new action of the data's kind, loaded from it; an unknown kind throws.</summary>
		public static ActionBase loadFromJson(JsonSerializer actionJson)
		{
			Str actionName = actionJson.getStr("action");
			ActionBase prototype;
			if (actionName == null || !myActions.TryGetValue(actionName, out prototype))
				throw new KeyNotFoundException("unknown action: " + actionName);
			ActionBase action = prototype.createInstance();
			action.loadFromJson(actionJson);
			return action;
		}
	}
}
