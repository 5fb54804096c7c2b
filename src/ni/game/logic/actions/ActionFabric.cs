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
			registerAction(SystemStrings.str_changeMeshAnimator, new ChangeMeshAnimator());
			registerAction(Str.create("popCreateObject"), new PopCreateObjectAction());
			registerAction(SystemStrings.str_createObject, new CreateObjectAction());
			registerAction(Str.create("pushDestroyObject"), new PushDestroyObjectAction());
			registerAction(SystemStrings.str_queueForWork, new QueueForWorkAction());
			registerAction(Str.create("random"), new RandomAction());
			registerAction(Str.create("addLabel"), new AddLabelAction());
			registerAction(Str.create("removeLabel"), new RemoveLabelAction());
			registerAction(Str.create("rotateBlackboardObjectToTargetDot"), new RotateBlackboardObjectToTargetDotAction());
			registerAction(Str.create("sendAllCharacters"), new SendAllCharacters());
			registerAction(Str.create("sendCharacter"), new SendCharacter());
			registerAction(Str.create("show"), new ShowHideAction(true));
			registerAction(Str.create("hide"), new ShowHideAction(false));
			registerAction(Str.create("spendCost"), new SpendCostAction());
			registerAction(SystemStrings.str_stopMeshAnimator, new StopMeshAnimator());
			registerAction(Str.create("playMeshAnimator"), new StopMeshAnimator());
			registerAction(Str.create("teleport"), new TeleportAction());
			registerAction(Str.create("trace"), new TraceAction());
			registerAction(Str.create("unblockSpot"), new UnblockSpotAction());
			registerAction(Str.create("writeBlackboard"), new WriteBlackboardAction());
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

		/// <summary>Adds the actions of the data's array (none when there is no array) to the list.</summary>
		public static void loadActions(JsonSerializer.Array actionsJson, C.BoolFlagSet<ActionBase> actions)
		{
			for (int i = 0; actionsJson != null && i < actionsJson.size(); i++)
				actions.add(loadFromJson(actionsJson.getItem(i)));
		}
	}
}
