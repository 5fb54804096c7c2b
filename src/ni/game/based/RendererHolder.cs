using UnityEngine;

namespace ni.game.based
{
	/// <summary>
	/// How an object's picture is drawn: whether it is, its tint (RGB and transparency), its tiling,
	/// and whether its transparent pixels let clicks through. There is no renderer here, so the
	/// values are kept and updateShader has nothing to hand them to.
	/// </summary>
	public class RendererHolder
	{
		public bool Enabled = true;
		public bool useAlphaWithCollider = true;
		public Vector4 rgbt = new Vector4(1f, 1f, 1f, 1f);
		public Vector2 tilingScale = Vector2.one;
		/// <summary>The material (its name and shader) the picture is drawn with.</summary>
		public string materialName;
		public string shaderName;
		/// <summary>The hue, saturation, brightness and alpha shift of an HSBA shader.</summary>
		public Vector4 hsba = new Vector4(0f, 0f, 0f, 1f);

		public void setColor(Color color)
		{
			rgbt = new Vector4(color.r, color.g, color.b, color.a);
		}

		public Color getColor()
		{
			return new Color(rgbt.x, rgbt.y, rgbt.z, rgbt.w);
		}

		public void setRGBT(Vector4 value)
		{
			rgbt = value;
		}

		/// <summary>The transparency (1 opaque, 0 invisible), the tint kept.</summary>
		public void setAlpha(float alpha)
		{
			rgbt.w = alpha;
		}

		public void allocMaterial(string name, string shader)
		{
			materialName = name;
			shaderName = shader;
		}

		public void setHSBA(Vector4 value)
		{
			hsba = value;
		}

		public void tiling(float scaleX, float scaleY)
		{
			tilingScale = new Vector2(scaleX, scaleY);
		}

		public void updateShader()
		{
		}
	}
}
