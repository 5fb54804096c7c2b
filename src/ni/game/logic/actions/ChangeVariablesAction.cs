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
	/// amounts instead; "exceptedVariables" ("name;name") lists the variables the action names as
	/// excepted. Each run sends ChangeVariablesActionEvent.
	/// </summary>
	public class ChangeVariablesAction : ActionBase
	{
		public Str myCustomVar;
		/// <summary>
		/// The changes as words, name then amount in turn ("food=2;wood=3" gives food, 2, wood, 3):
		/// its reader (the dog cave's items) steps over the amount after each name it takes.
		/// </summary>
		public List<Str> myVarNames = new List<Str>();
		/// <summary>The changes, each as a variable of the name holding the amount.</summary>
		public List<CalcVarBase> myVariables = new List<CalcVarBase>();
		private List<Str> myExceptedVars = new List<Str>();
		/// <summary>The action that ran last (fireResourceAddedEvent tells its amounts).</summary>
		public static ChangeVariablesAction lastProcessed;

		public override void loadFromJson(JsonSerializer actionJson)
		{
			base.loadFromJson(actionJson);
			setChanges(actionJson.getString("variables", ""));
			myCustomVar = actionJson.getStr("customVariable");
			myExceptedVars = new List<Str>();
			foreach (string name in actionJson.getString("exceptedVariables", "").Split(new[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries))
				myExceptedVars.Add(Str.create(name.Trim()));
		}

		private void setChanges(string changes)
		{
			myVarNames = new List<Str>();
			myVariables = new List<CalcVarBase>();
			foreach (string change in changes.Split(new[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries))
			{
				string[] nameAndAmount = change.Split('=');
				Str name = Str.create(nameAndAmount[0].Trim());
				float amount = NIMathUtils.ParseToFloat(nameAndAmount[1]);
				myVarNames.Add(name);
				myVarNames.Add(Str.create(nameAndAmount[1].Trim()));
				myVariables.Add(new CalcVarFloat(name, amount, amount, ""));
			}
		}

		public bool hasCustomVariable()
		{
			return !Str.isNullOrEmpty(myCustomVar);
		}

		/// <summary>Takes the amounts from the level's string, when it has one.</summary>
		public void setCustomVariables(LevelObject level)
		{
			Str custom = level.getLevelString(myCustomVar);
			if (custom != Str.Empty)
				setChanges(custom.String);
		}

		public List<CalcVarBase> getVariables()
		{
			return myVariables;
		}

		public bool isExceptedVarsContains(Str name)
		{
			return myExceptedVars.Contains(name);
		}

		public override void process(FeatureBase feature, GameEntity entity, ActionCallback complete)
		{
			base.process(feature, entity, complete);
			lastProcessed = this;
			if (checkAllConditions(entity))
			{
				foreach (CalcVarBase change in myVariables)
					GameContext.logicManager.getVariable(change.getName()).inc(TypeConvert.asFloat(change.getValue()));
				GameContext.eventBus.fireEvent(new ChangeVariablesActionEvent(this, entity));
			}
			complete();
		}
	}
}
