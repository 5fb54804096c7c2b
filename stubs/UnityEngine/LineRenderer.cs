// Stand-in for the Unity engine: a line between points, with its width and material; nothing is drawn.
namespace UnityEngine
{
	public class LineRenderer : Component
	{
		public float startWidth;
		public float endWidth;
		public Material sharedMaterial;
		private Vector3[] myPositions = new Vector3[0];

		public int positionCount
		{
			get { return myPositions.Length; }
			set { System.Array.Resize(ref myPositions, value); }
		}

		public void SetPosition(int index, Vector3 position)
		{
			myPositions[index] = position;
		}
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public readonly Shader shader;

		public Material(Shader shader)
		{
			this.shader = shader;
		}
	}

	public class Shader : Object
	{
		/// <summary>The shader with the name; shaders here have only their name.</summary>
		public static Shader Find(string shaderName)
		{
			return new Shader { name = shaderName };
		}
	}
}
