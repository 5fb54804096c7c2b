// Stand-in for the Unity engine: resources are files under Resources/ beside the build output, or
// under Assets/Resources/Common/ in the working folder when the file is there (the project's own
// resources root); a leading "Common/" names that root.
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		private static readonly string RootDirectory = Path.Combine(System.AppContext.BaseDirectory, "Resources");
		private const string CommonRoot = "Assets/Resources/Common";

		/// <summary>The file of the resource with one of the extensions, or null.</summary>
		private static string findFile(string path, string[] extensions)
		{
			if (path.StartsWith("Common/"))
				path = path.Substring("Common/".Length);
			foreach (string root in new[] { CommonRoot, RootDirectory })
				foreach (string extension in extensions)
				{
					string file = Path.Combine(root, path + extension);
					if (File.Exists(file))
						return file;
				}
			return null;
		}

		/// <summary>
		/// A TextAsset reads &lt;path&gt;.txt (or .json); null when there is no such file. A Sprite is a
		/// blank placeholder named after the path. A GameObject is a prefab (&lt;path&gt;.prefab.txt): each load
		/// makes a new object of the name with the components the file lists by type name.
		/// </summary>
		public static T Load<T>(string path) where T : Object
		{
			if (typeof(T) == typeof(TextAsset))
			{
				string file = findFile(path, new[] { ".txt", ".json" });
				return file == null ? null : (T)(Object)new TextAsset(File.ReadAllText(file));
			}
			if (typeof(T) == typeof(Sprite))
				return (T)(Object)new Sprite { name = path };
			if (typeof(T) == typeof(GameObject))
			{
				string file = findFile(path, new[] { ".prefab.txt" });
				if (file == null)
					return null;
				GameObject prefab = new GameObject(Path.GetFileName(path));
				foreach (string line in File.ReadAllLines(file))
					if (line.Trim().Length > 0)
						prefab.AddComponent(typeof(Object).Assembly.GetType("UnityEngine." + line.Trim(), true));
				return (T)(Object)prefab;
			}
			return null;
		}

		/// <summary>Whatever resource is at the path (a text file), or null.</summary>
		public static Object Load(string path)
		{
			return Load<TextAsset>(path);
		}
	}
}
