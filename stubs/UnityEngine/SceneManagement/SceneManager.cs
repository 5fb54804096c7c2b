// Stand-in for the Unity engine: scenes own the root objects created while they are active. There
// are no scene files: loading a scene by name opens an empty scene with that name.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		internal int handle;

		public string name
		{
			get { return SceneManager.nameOf(handle); }
		}

		public bool isLoaded
		{
			get { return SceneManager.nameOf(handle) != null; }
		}

		public bool IsValid()
		{
			return handle != 0;
		}

		public static bool operator ==(Scene a, Scene b) { return a.handle == b.handle; }
		public static bool operator !=(Scene a, Scene b) { return a.handle != b.handle; }

		public override bool Equals(object other)
		{
			return other is Scene scene && scene.handle == handle;
		}

		public override int GetHashCode()
		{
			return handle;
		}
	}

	public enum LoadSceneMode
	{
		Single,
		Additive
	}

	public static class SceneManager
	{
		private static readonly List<KeyValuePair<int, string>> myScenes = new List<KeyValuePair<int, string>>();
		private static int myNextHandle = 1;
		private static Scene myActive;

		/// <summary>The scene of the objects kept over scene loads; it is never unloaded.</summary>
		internal static readonly Scene persistentScene = new Scene { handle = -1 };

		internal static string nameOf(int handle)
		{
			foreach (KeyValuePair<int, string> scene in myScenes)
				if (scene.Key == handle)
					return scene.Value;
			return null;
		}

		internal static void reset()
		{
			myScenes.Clear();
			myActive = CreateScene("Main");
		}

		public static int sceneCount
		{
			get { return myScenes.Count; }
		}

		public static Scene GetActiveScene()
		{
			return myActive;
		}

		public static Scene GetSceneAt(int index)
		{
			return new Scene { handle = myScenes[index].Key };
		}

		public static Scene GetSceneByName(string name)
		{
			foreach (KeyValuePair<int, string> scene in myScenes)
				if (scene.Value == name)
					return new Scene { handle = scene.Key };
			return new Scene();
		}

		public static Scene CreateScene(string name)
		{
			Scene scene = new Scene { handle = myNextHandle++ };
			myScenes.Add(new KeyValuePair<int, string>(scene.handle, name));
			if (!myActive.isLoaded)
				myActive = scene;
			return scene;
		}

		public static bool SetActiveScene(Scene scene)
		{
			if (!scene.isLoaded)
				return false;
			myActive = scene;
			return true;
		}

		public static void LoadScene(string name, LoadSceneMode mode)
		{
			if (mode == LoadSceneMode.Single)
			{
				foreach (KeyValuePair<int, string> scene in myScenes.ToArray())
					unload(new Scene { handle = scene.Key });
			}
			Scene loaded = CreateScene(name);
			if (mode == LoadSceneMode.Single)
				myActive = loaded;
		}

		/// <summary>Destroys the scene's root objects and closes it; the last open scene stays.</summary>
		public static AsyncOperation UnloadSceneAsync(Scene scene)
		{
			if (scene.isLoaded && myScenes.Count > 1)
				unload(scene);
			return new AsyncOperation();
		}

		private static void unload(Scene scene)
		{
			foreach (GameObject root in EngineHost.roots.ToArray())
				if (root.scene == scene)
					Object.DestroyImmediate(root);
			myScenes.RemoveAll(s => s.Key == scene.handle);
			if (myActive == scene)
				myActive = myScenes.Count > 0 ? new Scene { handle = myScenes[0].Key } : new Scene();
		}
	}
}
