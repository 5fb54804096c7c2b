using App.Settings;
using Behaviours;
using ni.game.logic;
using ni.game.logic.actions;
using ni.game.logic.features;
using ni.serialization;
using ni.utils.str;
using rescueteam.ui;
using Synchronization;

namespace rescueteam.logic.actions
{
	/// <summary>
	/// Checks the craft recipe "recipe": while the player has not opened it yet, it opens it — the
	/// "craft.open" trigger, which marks it opened and tells of it with CraftRecipeOpenEvent — and
	/// shows the craft complete window; a recipe already opened is left as it is.
	/// </summary>
	public class CheckCraftAction : ActionBase
	{
		private Str myRecipe;

		public override ActionBase createInstance()
		{
			return new CheckCraftAction();
		}

		public override void loadFromJson(JsonSerializer actionJson)
		{
			base.loadFromJson(actionJson);
			myRecipe = actionJson.getStr("recipe");
		}

		public override void process(FeatureBase feature, GameEntity entity, ActionCallback complete)
		{
			if (checkAllConditions(entity) && !GameContext.entityManager.getCraftRecipeByName(myRecipe).isOpenByUser())
			{
				GameContext.eventBus.fireEvent(new TriggerCompletedEvent("craft.open", myRecipe.String));
				GameContext.WindowManager.getWindows().Find(window => window is CraftCompleteWindow).showNow();
			}
			complete();
		}
	}
}
