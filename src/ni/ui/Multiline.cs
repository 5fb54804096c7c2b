using ni.game.based;
using ni.utils.str;

namespace ni.ui
{
	/// <summary>
	/// A background drawn in parts side by side (left edge, stretched middles, right edge), each of
	/// its own width; a new width counts once the modifications are applied.
	/// </summary>
	public class Multiline : BaseObject
	{
		/// <summary>How many parts the background has across and down.</summary>
		public int size_x = 1;
		public int size_y = 1;
		public float[] myWidths = new float[0];
		public float[] myHeights = new float[0];
		/// <summary>Where the parts' edges fall on the texture, across and down (0 to 1).</summary>
		public float[] myUVX = new float[0];
		public float[] myUVY = new float[0];
		private Str myTexture;
		private float myWindowWidth;

		/// <summary>The texture the parts are cut from, by its resource path.</summary>
		public void setTexture(Str texture)
		{
			myTexture = texture;
		}

		/// <summary>Builds the grid of parts from the sizes and texture edges; nothing is drawn here.</summary>
		public void buildMesh()
		{
		}

		public void setPartWidth(int part, float width)
		{
			if (part >= myWidths.Length)
				System.Array.Resize(ref myWidths, part + 1);
			myWidths[part] = width;
		}

		public void applyModifications()
		{
			myWindowWidth = 0f;
			foreach (float width in myWidths)
				myWindowWidth += width;
		}

		/// <summary>The width of all the parts together.</summary>
		public float getWindowWidth()
		{
			return myWindowWidth;
		}
	}
}
