namespace ni.ai.b3
{
	/// <summary>
	/// The memory of an entity's behaviour tree.
	/// </summary>
	public class Blackboard
	{
	}
}
