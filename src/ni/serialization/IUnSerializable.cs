namespace ni.serialization
{
	/// <summary>
	/// Data that reads itself from a JSON object.
	/// </summary>
	public interface IUnSerializable
	{
		void unSerialize(JsonSerializer serializer);
	}
}
