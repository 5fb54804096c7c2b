using ni.game.based;
using UnityEngine;

namespace ni.utils.mesh
{
	public static class MeshUtils
	{
		/// <summary>Gives the object a flat rectangle of the size as its picture.</summary>
		public static void createPlaneMesh(BaseObject target, float width, float height)
		{
			target.setPlaneSize(new Vector2(width, height));
		}
	}
}
