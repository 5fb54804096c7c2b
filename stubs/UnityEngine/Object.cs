// Stand-in for the Unity engine: the base of engine objects.
namespace UnityEngine
{
	public class Object
	{
		public string name;
	}
}
