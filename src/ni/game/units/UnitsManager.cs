using Behaviours;
using LevelEditing;
using ni.ai.b3;

namespace ni.game.units
{
	public static class UnitsManager
	{
		/// <summary>Gives the unit a blackboard that runs the tree.</summary>
		public static void insertBrain(GameEntity entity, Node tree)
		{
			BlackboardState state = (BlackboardState)entity.add(BlackboardState.TypeId);
			state.blackboard = new Blackboard();
			state.blackboard.setRootTask(tree);
		}
	}
}
