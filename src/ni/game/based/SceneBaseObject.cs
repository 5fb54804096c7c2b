using ni.serialization;
using ni.ui;

namespace ni.game.based
{
	/// <summary>
	/// A screen made of a scene rather than a window layout: its content lies on three layers, background, gridground (the grid
	/// layer where the game's objects stand) and foreground, which prepareStructure builds.
	/// </summary>
	public class SceneBaseObject : UIWindowBaseObject
	{
		public DisplayObject BackgroundLayer;
		public DisplayObject GridgroundLayer;
		public DisplayObject ForegroundLayer;

		public DisplayObject getGridLayer()
		{
			return GridgroundLayer;
		}

		public virtual void serialize(JsonSerializer serializer)
		{
		}
	}
}
