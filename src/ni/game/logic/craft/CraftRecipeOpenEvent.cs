using ni.events;

namespace ni.game.logic.craft
{
	/// <summary>
	/// Sent when the player has opened a craft recipe.
	/// </summary>
	public class CraftRecipeOpenEvent : AbstractEvent
	{
		public readonly string recipeName;

		public CraftRecipeOpenEvent(string recipeName)
		{
			this.recipeName = recipeName;
		}
	}
}
