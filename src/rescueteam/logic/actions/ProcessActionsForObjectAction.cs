using System.Collections.Generic;
using Behaviours;
using C;
using LevelEditing;
using ni.game.logic.actions;
using ni.game.logic.features;
using ni.serialization;
using ni.utils.str;
using Synchronization;

namespace rescueteam.logic.actions
{
	/// <summary>
	/// Runs its "actions" on other objects: on each entity of the object "objName" (of the role "role"
	/// when no object is named), one entity after another; it completes after the last.
	/// </summary>
	public class ProcessActionsForObjectAction : ActionBase
	{
		private readonly BoolFlagSet<ActionBase> myActions = new BoolFlagSet<ActionBase>(8);
		private Str myRole;

		public override ActionBase createInstance()
		{
			return new ProcessActionsForObjectAction();
		}

		public override void loadFromJson(JsonSerializer actionJson)
		{
			base.loadFromJson(actionJson);
			myRole = actionJson.getStr("role");
			ActionFabric.loadActions(actionJson.getArray("actions"), myActions);
		}

		public override void process(FeatureBase feature, GameEntity entity, ActionCallback complete)
		{
			if (!checkAllConditions(entity))
			{
				complete();
				return;
			}
			List<GameEntity> targets = Str.isNullOrEmpty(myObjName) ? EntityRegistry.getEntitiesWithRole(myRole) : EntityRegistry.getEntitiesWithName(myObjName);
			processFrom(0, targets, feature, complete);
		}

		private void processFrom(int index, List<GameEntity> targets, FeatureBase feature, ActionCallback complete)
		{
			if (index >= targets.Count)
				complete();
			else
				processAllActions(feature, myActions, targets[index], () => processFrom(index + 1, targets, feature, complete));
		}
	}
}
