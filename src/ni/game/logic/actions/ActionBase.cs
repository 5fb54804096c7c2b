using Behaviours;
using C;
using LevelEditing;
using ni.game.logic.features;
using ni.serialization;
using ni.utils.str;
using Synchronization;

namespace ni.game.logic.actions
{
	/// <summary>
	/// An action a feature runs on an entity, read from the feature's data ("action" names its
	/// kind). process does the action and calls complete when it is done; processAllActions runs a
	/// list one after another, each complete() starting the next.
	/// </summary>
	public class ActionBase
	{
		protected JsonSerializer myJson;
		private Str myType;
		/// <summary>The object the action is about, when the data names one.</summary>
		public Str myObjName;

		/// <summary>A fresh action of the same kind, for the fabric to load.</summary>
		public virtual ActionBase createInstance()
		{
			return (ActionBase)MemberwiseClone();
		}

		public virtual void loadFromJson(JsonSerializer actionJson)
		{
			myJson = actionJson;
			myType = actionJson.getStr("action");
			myObjName = actionJson.getStr("objName");
		}

		public Str getType()
		{
			return myType;
		}

		public virtual void process(FeatureBase feature, GameEntity entity, ActionCallback complete)
		{
		}

		/// <summary>
		/// The action's own conditions ("conditions": blackboard values of the entity, each with a var,
		/// a value and op "==" or "!="); all must hold.
		/// </summary>
		public bool checkAllConditions(GameEntity entity)
		{
			JsonSerializer.Array conditions = myJson == null ? null : myJson.getArray("conditions");
			WorkState state = entity.getComponent<WorkState>(WorkState.TypeId);
			for (int i = 0; conditions != null && i < conditions.size(); i++)
			{
				JsonSerializer condition = conditions.getItem(i);
				object value = state == null ? null : state.values.get(condition.getStr("var"));
				bool equal = value != null && value.ToString() == condition.getString("value", "");
				if (equal == (condition.getString("op", "==") == "!="))
					return false;
			}
			return true;
		}

		/// <summary>Runs the actions one after another; completed runs after the last one.</summary>
		public static void processAllActions(FeatureBase feature, BoolFlagSet<ActionBase> actions, GameEntity entity, ActionCallback completed)
		{
			processFrom(0, feature, actions, entity, completed);
		}

		private static void processFrom(int index, FeatureBase feature, BoolFlagSet<ActionBase> actions, GameEntity entity, ActionCallback completed)
		{
			if (index >= actions.size())
			{
				completed();
				return;
			}
			actions.get(index).process(feature, entity, () => processFrom(index + 1, feature, actions, entity, completed));
		}
	}
}
