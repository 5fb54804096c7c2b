using ni.game.logic.actions;
using ni.utils.str;

namespace rescueteam.logic.actions
{
	public class SetSelectorByObjName : ActionBase
	{
		/// <summary>The kind of selector the action shows.</summary>
		public static readonly Str str_SetSelectorByObjName = Str.create("SetSelectorByObjName");
	}
}
