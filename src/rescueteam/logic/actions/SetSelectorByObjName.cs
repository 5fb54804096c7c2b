using System.Collections.Generic;
using Behaviours;
using e;
using LevelEditing;
using ni.game.based;
using ni.game.logic;
using ni.game.logic.actions;
using ni.game.logic.features;
using ni.serialization;
using ni.utils.str;
using Synchronization;

namespace rescueteam.logic.actions
{
	/// <summary>
	/// Points the player to objects: shows the SetSelectorByObjName selector (Config/selectors) under
	/// each entity of the object "objName" (under the entity itself when none is named), playing the
	/// selector's "sequence" when one is given, and keeps "description" as their description text (the
	/// descriptionText of their work state). A left click on a marked entity takes its selector off.
	/// The boot's unbind handler undoes all three.
	/// </summary>
	public class SetSelectorByObjName : ActionBase
	{
		/// <summary>The kind of selector the action shows.</summary>
		public static readonly Str str_SetSelectorByObjName = Str.create("SetSelectorByObjName");

		private Str mySequence;
		private Str myDescription;

		public override ActionBase createInstance()
		{
			return new SetSelectorByObjName();
		}

		public override void loadFromJson(JsonSerializer actionJson)
		{
			base.loadFromJson(actionJson);
			mySequence = actionJson.getStr("sequence", null);
			myDescription = actionJson.getStr("description", null);
		}

		public override void process(FeatureBase feature, GameEntity entity, ActionCallback complete)
		{
			if (checkAllConditions(entity))
			{
				List<GameEntity> targets = Str.isNullOrEmpty(myObjName) ? new List<GameEntity> { entity } : EntityRegistry.getEntitiesWithName(myObjName);
				foreach (GameEntity target in targets)
					select(target);
			}
			complete();
		}

		private void select(GameEntity target)
		{
			ObjectSelector.addObjectSelector(str_SetSelectorByObjName, target, mySequence);
			if (myDescription != null)
				target.setBlackboardValue(SystemStrings.str_descriptionText, myDescription);
			BaseObject view = target.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId).getBaseObject();
			view.addCollider();
			view.setLBClickListener(() =>
			{
				ObjectSelector.removeObjectSelector(str_SetSelectorByObjName, target);
				view.setLBClickListener(null);
			});
		}
	}
}
