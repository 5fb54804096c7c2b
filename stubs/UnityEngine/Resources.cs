// Stand-in for the Unity engine: resources are files under Resources/ beside the build output.
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		private static readonly string RootDirectory = Path.Combine(System.AppContext.BaseDirectory, "Resources");

		/// <summary>
		/// A TextAsset reads Resources/&lt;path&gt;.txt (or .json); null when there is no such file. A
		/// Sprite is a blank placeholder named after the path.
		/// </summary>
		public static T Load<T>(string path) where T : Object
		{
			if (typeof(T) == typeof(TextAsset))
			{
				foreach (string extension in new[] { ".txt", ".json" })
				{
					string file = Path.Combine(RootDirectory, path + extension);
					if (File.Exists(file))
						return (T)(Object)new TextAsset(File.ReadAllText(file));
				}
			}
			if (typeof(T) == typeof(Sprite))
				return (T)(Object)new Sprite { name = path };
			return null;
		}
	}
}
