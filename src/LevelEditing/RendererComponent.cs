using a;
using Behaviours;

namespace LevelEditing
{
	/// <summary>
	/// Whether an entity is drawn: enableRender; forceRender draws it even when hidden; forceUpdate
	/// asks for one redraw.
	/// </summary>
	public class RendererComponent : ComponentKey
	{
		public static readonly int TypeId = ComponentTypeKey.forType(typeof(RendererComponent)).getId();

		public bool enableRender;
		public bool forceRender;
		public bool forceUpdate;

		public override void Reset()
		{
			enableRender = forceRender = forceUpdate = false;
		}
	}
}
