namespace rescueteam.ui
{
	/// <summary>
	/// The evidence the player has found.
	/// </summary>
	public class EvidenceWindow : ni.ui.UIWindowBaseObject
	{
	}
}
