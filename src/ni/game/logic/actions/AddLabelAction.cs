using App.Settings;
using Behaviours;
using LevelEditing;
using ni.game.based;
using ni.game.logic.features;
using ni.serialization;
using ni.utils.str;
using Synchronization;

namespace ni.game.logic.actions
{
	/// <summary>
	/// Gives the entity a label ("label"), then tells it (AddLabelActionEvent): the level's boosters
	/// listen for labels that make an entity theirs.
	/// </summary>
	public class AddLabelAction : ActionBase
	{
		private Str myLabel;

		public override ActionBase createInstance()
		{
			return new AddLabelAction();
		}

		public override void loadFromJson(JsonSerializer actionJson)
		{
			base.loadFromJson(actionJson);
			myLabel = actionJson.getStr("label");
		}

		public override void process(FeatureBase feature, GameEntity entity, ActionCallback complete)
		{
			base.process(feature, entity, complete);
			if (EntityUtils.isEntityValid(entity) && checkAllConditions(entity))
			{
				((EntityRegistry)entity.add(EntityRegistry.TypeId)).addLabel(myLabel);
				GameContext.eventBus.fireEvent(new AddLabelActionEvent(myLabel, entity));
			}
			complete();
		}
	}
}
