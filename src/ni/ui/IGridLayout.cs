using System;

namespace ni.ui
{
	/// <summary>
	/// Lays out items built from one item layout in rows of columns.
	/// </summary>
	public interface IGridLayout
	{
		/// <summary>The layout each item is built from.</summary>
		void setGridItemTemplate(string path);

		/// <summary>Columns per row (and rows, 0 for as many as needed) and the gaps between items.</summary>
		void setParameters(int columns, int rows, float spacingX, float spacingY);

		/// <summary>Builds the items (the template loaded once for each) and hands each, with its index, to the callback.</summary>
		void setup(int count, Action<int, IWindowControl> onItem);
	}
}
