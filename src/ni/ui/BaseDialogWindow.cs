namespace ni.ui
{
	/// <summary>
	/// The window a dialog shows its lines in: the speaker ("SpeakerText") and what is said ("LineText").
	/// </summary>
	public class BaseDialogWindow : UIWindowBaseObject
	{
		public void showLine(string speaker, string line)
		{
			setText("SpeakerText", speaker);
			setText("LineText", line);
		}
	}
}
