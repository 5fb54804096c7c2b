using App.Settings;
using Behaviours;
using e;
using ni.game.gameresources.events;
using ni.game.logic;
using ni.game.logic.actions;
using ni.game.logic.features;
using Synchronization;

namespace rescueteam.logic.actions
{
	/// <summary>
	/// Tells that resources were gained: sends ResourcesAddedEvent with the amounts of the
	/// changeVariables action run just before it (in its feature's list or a nested one), at the
	/// entity's place in the world. It reads no keys of its own.
	/// </summary>
	public class FireResourceAddedEvent : ActionBase
	{
		public override ActionBase createInstance()
		{
			return new FireResourceAddedEvent();
		}

		public override void process(FeatureBase feature, GameEntity entity, ActionCallback complete)
		{
			if (checkAllConditions(entity))
			{
				ChangeVariablesAction changes = ChangeVariablesAction.lastProcessed;
				TransformDataComponent2 transform = entity.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId);
				GameContext.eventBus.fireEvent(new ResourcesAddedEvent(changes.getVariables(), transform.getBaseObject().transform.position));
			}
			complete();
		}
	}
}
