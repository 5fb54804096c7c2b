using Behaviours;
using LevelEditing;
using ni.game.logic.actions;
using ni.game.logic.features;
using ni.serialization;
using ni.utils.str;
using rescueteam.ui;
using Synchronization;

namespace rescueteam.logic.actions
{
	/// <summary>
	/// Draws the eye to the entity with circles spreading from it, one every 0.8 s: of "color" (green
	/// by default), "count" of them (until they are stopped by default), stopped by the player's next
	/// click when "stopOnClick" is set; they stop when the feature is unbound.
	/// </summary>
	public class CirclesEffectAction : ActionBase
	{
		private Str myColor;
		private int myCount;
		private bool myStopOnClick;

		public override ActionBase createInstance()
		{
			return new CirclesEffectAction();
		}

		public override void loadFromJson(JsonSerializer actionJson)
		{
			base.loadFromJson(actionJson);
			myColor = actionJson.getStr("color", null);
			myCount = actionJson.getInt("count", RescueTeamUIHelper.maxCirclesCount);
			myStopOnClick = actionJson.getBool("stopOnClick");
		}

		public override void process(FeatureBase feature, GameEntity entity, ActionCallback complete)
		{
			if (checkAllConditions(entity))
			{
				RescueTeamUIHelper.addCirclesEffect(entity, myColor, myCount, myStopOnClick);
				entity.getComponent<ActionCleanupComponent>(ActionCleanupComponent.TypeId).addForCleanup(feature, () => RescueTeamUIHelper.removeCirclesEffect(entity));
			}
			complete();
		}
	}
}
