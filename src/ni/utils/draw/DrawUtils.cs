using UnityEngine;

namespace ni.utils.draw
{
	public static class DrawUtils
	{
		/// <summary>A line object from one point to the other, with the widths at its ends.</summary>
		public static LineRenderer createLine(Vector3 from, Vector3 to, float startWidth, float endWidth)
		{
			LineRenderer line = new GameObject("Line").AddComponent<LineRenderer>();
			line.positionCount = 2;
			line.SetPosition(0, from);
			line.SetPosition(1, to);
			line.startWidth = startWidth;
			line.endWidth = endWidth;
			return line;
		}
	}
}
