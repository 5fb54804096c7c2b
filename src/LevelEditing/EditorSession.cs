namespace LevelEditing
{
	/// <summary>
	/// The level editor's session: there is one, made when the game starts.
	/// </summary>
	public class EditorSession
	{
		private static EditorSession myInstance;

		public static void init()
		{
			if (myInstance == null)
				myInstance = new EditorSession();
		}
	}
}
