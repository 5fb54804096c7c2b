using ni.game.based;

namespace ni.ui
{
	/// <summary>
	/// A background drawn in parts side by side (left edge, stretched middles, right edge), each of
	/// its own width; a new width counts once the modifications are applied.
	/// </summary>
	public class Multiline : BaseObject
	{
		public float[] myWidths = new float[0];
		private float myWindowWidth;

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
