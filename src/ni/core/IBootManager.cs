namespace ni.core
{
	/// <summary>
	/// The running game as the rest of the code reaches it: the boot manager registers itself with
	/// GameContext.setBootManager, and GameContext.getGame() gives it back.
	/// </summary>
	public interface IBootManager
	{
		DataModel getGameDataModel();
	}
}
