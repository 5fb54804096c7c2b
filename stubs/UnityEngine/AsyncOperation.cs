// Stand-in for the Unity engine: an operation that is already done when it is returned.
namespace UnityEngine
{
	public class AsyncOperation
	{
		public bool isDone
		{
			get { return true; }
		}
	}
}
