using ni.game.based;

namespace rescueteam.ui
{
	/// <summary>Makes the window of its layout path, which then reads its layout.</summary>
	public class RescueTeamMapWindowFabric : BaseObjectFabric<ni.ui.UIWindowBaseObject>
	{
		public RescueTeamMapWindowFabric() : base(false, true)
		{
		}
	}
}
