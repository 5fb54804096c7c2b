namespace ni.game.logic
{
	/// <summary>
	/// The levels' goals: ready once the game has started.
	/// </summary>
	public class LevelGoalManager
	{
		private bool myIsInitialized;

		public void initialize()
		{
			myIsInitialized = true;
		}
	}
}
