using Behaviours;
using LevelEditing;
using ni.game.logic.actions;
using ni.game.logic.features;
using ni.serialization;
using ni.utils.str;
using Synchronization;

namespace rescueteam.logic.actions
{
	/// <summary>
	/// Keeps where the entity's dots are: for each dot named in "dots" ("name;name"), its place in the
	/// grid layer (a Vector3) goes into the entity's work state under the dot's name, for later actions
	/// (a teleport by position...) to use after the entity has moved or gone.
	/// </summary>
	public class SaveDotPositionsToBlackBoardAction : ActionBase
	{
		private Str[] myDots;

		public override ActionBase createInstance()
		{
			return new SaveDotPositionsToBlackBoardAction();
		}

		public override void loadFromJson(JsonSerializer actionJson)
		{
			base.loadFromJson(actionJson);
			myDots = actionJson.getStr("dots").split(';');
		}

		public override void process(FeatureBase feature, GameEntity entity, ActionCallback complete)
		{
			if (checkAllConditions(entity))
				foreach (Str dot in myDots)
					entity.setBlackboardValue(dot, BlockerComponent.getDot(entity, dot));
			complete();
		}
	}
}
