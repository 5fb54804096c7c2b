using App.Settings;

namespace rescueteam
{
	/// <summary>
	/// The states the game goes through, registered as GameStateEnum.
	/// </summary>
	public static class GameStateEnumerations
	{
		public const string EnumName = "GameStateEnum";

		public static void Register()
		{
			foreach (string state in new[] { "loading", "mainMenu", "map", "level", "paused", "levelCompleted" })
				GameContext.Set(EnumName, state);
		}
	}
}
