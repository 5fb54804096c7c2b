using App.Settings;
using ni.game.logic;
using ni.utils.calc;

namespace rescueteam
{
	/// <summary>
	/// The game's resources (the logic variables of the group "resource"), registered as ResourceEnum.
	/// </summary>
	public static class ResourceEnumerations
	{
		public const string EnumName = "ResourceEnum";

		public static void Register()
		{
			foreach (CalcVarBase resource in GameContext.logicManager.getVariables(SystemStrings.str_resource))
				GameContext.Set(EnumName, resource.getName().String);
		}
	}
}
