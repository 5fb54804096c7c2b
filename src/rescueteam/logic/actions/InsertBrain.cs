using Behaviours;
using ni.ai.b3;
using ni.game.logic.actions;
using ni.game.logic.features;
using ni.game.units;
using ni.serialization;
using ni.utils.str;
using Synchronization;

namespace rescueteam.logic.actions
{
	/// <summary>
	/// Gives the entity a new brain: the behaviour tree named "brain" ("idle", "pathFollowing"... as
	/// the AI engine has them), run on a fresh blackboard.
	/// </summary>
	public class InsertBrain : ActionBase
	{
		private Str myBrain;

		public override ActionBase createInstance()
		{
			return new InsertBrain();
		}

		public override void loadFromJson(JsonSerializer actionJson)
		{
			base.loadFromJson(actionJson);
			myBrain = actionJson.getStr("brain");
		}

		public override void process(FeatureBase feature, GameEntity entity, ActionCallback complete)
		{
			if (checkAllConditions(entity))
				UnitsManager.insertBrain(entity, AIEngine.getBTree(myBrain));
			complete();
		}
	}
}
