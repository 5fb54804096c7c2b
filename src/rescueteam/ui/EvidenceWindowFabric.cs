using ni.game.based;

namespace rescueteam.ui
{
	/// <summary>Makes the window of its layout path, which then reads its layout.</summary>
	public class EvidenceWindowFabric : BaseObjectFabric<EvidenceWindow>
	{
		public EvidenceWindowFabric() : base(false, true)
		{
		}
	}
}
