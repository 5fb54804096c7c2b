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

		/// <summary>The selector's sequence that points to where a missing resource comes from.</summary>
		public static readonly Str str_BlueSelector = Str.create("BlueSelector");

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

		/// <summary>Shows the selector, playing the sequence, under each entity of the role.</summary>
		public static void addSelectorsToEntitiesWithRole(Str role, Str sequence)
		{
			foreach (GameEntity target in EntityRegistry.getEntitiesWithRole(role))
				ObjectSelector.addObjectSelector(str_SetSelectorByObjName, target, sequence);
		}

		/// <summary>Shows the selector, playing the sequence, under each entity of the object name.</summary>
		public static void addSelectorsToEntitiesWithName(Str name, Str sequence)
		{
			foreach (GameEntity target in EntityRegistry.getEntitiesWithName(name))
				ObjectSelector.addObjectSelector(str_SetSelectorByObjName, target, sequence);
		}

		public static void removeSelectorsFromEntitiesWithRole(Str role)
		{
			foreach (GameEntity target in EntityRegistry.getEntitiesWithRole(role))
				ObjectSelector.removeObjectSelector(str_SetSelectorByObjName, target);
		}

		public static void removeSelectorsFromEntitiesWithName(Str name)
		{
			foreach (GameEntity target in EntityRegistry.getEntitiesWithName(name))
				ObjectSelector.removeObjectSelector(str_SetSelectorByObjName, target);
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
