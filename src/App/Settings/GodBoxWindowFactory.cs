/*
 * Creates GodBoxWindow popups through BaseObjectFabric, passing two fixed flags to the base.
 */
using ni.game.based;

namespace App.Settings
{
	public class GodBoxWindowFactory : BaseObjectFabric<global::Popups.GodBoxWindow>
	{
		public GodBoxWindowFactory() : base(false, true)
		{
		}
	}
}
