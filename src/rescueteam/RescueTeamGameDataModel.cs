using ni.core;

namespace rescueteam
{
	/// <summary>
	/// The game's data model (Config/dataModel), as the framework reads it.
	/// </summary>
	public class RescueTeamGameDataModel : DataModel
	{
	}
}
