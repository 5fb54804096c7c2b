using ni.game.based;

namespace rescueteam.ui
{
	/// <summary>Makes the map window of its layout path, which then reads its layout.</summary>
	public class RescueTeamMapWindowFabric : BaseObjectFabric<RescueTeamMapWindow>
	{
		public RescueTeamMapWindowFabric() : base(false, true)
		{
		}
	}
}
