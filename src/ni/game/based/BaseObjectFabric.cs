namespace ni.game.based
{
	/// <summary>
	/// Makes the object for a window path: callOnCreated is passed to createObject, and loadFromFile
	/// tells whether the window then reads its layout from the path (which runs onCreated).
	/// </summary>
	public abstract class BaseObjectFabric
	{
		protected readonly bool myCallOnCreated;
		private readonly bool myLoadFromFile;

		protected BaseObjectFabric(bool callOnCreated, bool loadFromFile)
		{
			myCallOnCreated = callOnCreated;
			myLoadFromFile = loadFromFile;
		}

		public bool isLoadFromFile()
		{
			return myLoadFromFile;
		}

		public abstract BaseObject create();
	}

	public class BaseObjectFabric<T> : BaseObjectFabric where T : BaseObject
	{
		public BaseObjectFabric(bool callOnCreated, bool loadFromFile) : base(callOnCreated, loadFromFile)
		{
		}

		public override BaseObject create()
		{
			return BaseObject.createObject<T>(null, myCallOnCreated);
		}
	}
}
