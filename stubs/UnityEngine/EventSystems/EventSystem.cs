// Stand-in for the Unity engine: the UI event system's components, which the stand-in's frame loop
// needs none of (it sends the mouse messages itself).
namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour
	{
	}

	public class BaseInput : MonoBehaviour
	{
	}

	public class StandaloneInputModule : MonoBehaviour
	{
	}
}
