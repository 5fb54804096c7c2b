namespace ni.ui
{
	/// <summary>
	/// The options window.
	/// </summary>
	public class OptionsWindow : UIWindowBaseObject
	{
		/// <summary>Whether the tutorial scripts ran before the game was paused, to be given back when it goes on.</summary>
		public static bool lastTutorialScriptsState = true;
	}
}
