namespace Synchronization
{
	public static class ActionCallbacks
	{
		/// <summary>A callback that does nothing, for who needs no word back.</summary>
		public static readonly ActionCallback empty = () => { };
	}
}
