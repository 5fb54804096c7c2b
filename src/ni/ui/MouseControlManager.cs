namespace ni.ui
{
	/// <summary>
	/// Whether the mouse drives the game: on once the game has started.
	/// </summary>
	public class MouseControlManager
	{
		private bool myIsEnabled;

		public void initialize()
		{
			myIsEnabled = true;
		}
	}
}
