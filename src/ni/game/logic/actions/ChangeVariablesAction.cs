using System.Collections.Generic;
using App.Settings;
using Behaviours;
using ni.game.based;
using ni.game.logic.features;
using ni.serialization;
using ni.utils.calc;
using ni.utils.math;
using ni.utils.str;
using Synchronization;

namespace ni.game.logic.actions
{
	/// <summary>
	/// Adds amounts to logic variables: "variables" is "name=amount;name=amount" (negative amounts
	/// take away); "customVariable" names a level string that, when the level has it, gives the
	/// amounts instead.
	/// </summary>
	public class ChangeVariablesAction : ActionBase
	{
		private Str myCustomVariable;
		private string myChanges = "";

		public override void loadFromJson(JsonSerializer actionJson)
		{
			base.loadFromJson(actionJson);
			myChanges = actionJson.getString("variables", "");
			myCustomVariable = actionJson.getStr("customVariable");
		}

		public bool hasCustomVariable()
		{
			return !Str.isNullOrEmpty(myCustomVariable);
		}

		/// <summary>Takes the amounts from the level's string, when it has one.</summary>
		public void setCustomVariables(LevelObject level)
		{
			Str custom = level.getLevelString(myCustomVariable);
			if (custom != Str.Empty)
				myChanges = custom.String;
		}

		/// <summary>The changes, each as a variable of the name holding the amount.</summary>
		public List<CalcVarBase> getVariables()
		{
			List<CalcVarBase> variables = new List<CalcVarBase>();
			foreach (string change in myChanges.Split(new[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries))
			{
				string[] nameAndAmount = change.Split('=');
				float amount = NIMathUtils.ParseToFloat(nameAndAmount[1]);
				variables.Add(new CalcVarFloat(Str.create(nameAndAmount[0].Trim()), amount, amount, ""));
			}
			return variables;
		}

		public override void process(FeatureBase feature, GameEntity entity, ActionCallback complete)
		{
			base.process(feature, entity, complete);
			if (checkAllConditions(entity))
			{
				foreach (string change in myChanges.Split(new[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries))
				{
					string[] nameAndAmount = change.Split('=');
					GameContext.logicManager.getVariable(Str.create(nameAndAmount[0].Trim())).inc(NIMathUtils.ParseToFloat(nameAndAmount[1]));
				}
			}
			complete();
		}
	}
}
