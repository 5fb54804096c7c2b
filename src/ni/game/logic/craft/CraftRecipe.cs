using ni.utils.str;

namespace ni.game.logic.craft
{
	/// <summary>
	/// A craft recipe, by its name; the player opens it once.
	/// </summary>
	public class CraftRecipe
	{
		private readonly Str myName;
		private bool myIsOpenByUser;

		public CraftRecipe(Str name)
		{
			myName = name;
		}

		public Str getName()
		{
			return myName;
		}

		public bool isOpenByUser()
		{
			return myIsOpenByUser;
		}

		public void setIsOpenByUser(bool isOpen)
		{
			myIsOpenByUser = isOpen;
		}
	}
}
