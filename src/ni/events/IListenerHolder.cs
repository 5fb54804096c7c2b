namespace ni.events
{
	/// <summary>
	/// A registered listener: unlisten stops its deliveries, listen starts them again.
	/// </summary>
	public interface IListenerHolder
	{
		void unlisten();

		void listen();
	}
}
