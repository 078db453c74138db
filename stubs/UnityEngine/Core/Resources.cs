// Stand-in for Unity's Resources, TextAsset and SceneManagement.SceneManager (engine stand-in): prefabs and scenes from JSON layouts, tables as text, blank art.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }

		public string text { get; }
	}

	// Under <Host.ResourcesRoot>/Resources: a prefab is <path>.prefab.json (an inactive template that Instantiate copies),
	// a TextAsset is <path>.json; art (Sprite, Texture, Font, AudioClip ...) is a blank placeholder for any path.
	// A missing prefab or text gives null. Each asset is loaded once and the same object returned after.
	public static class Resources
	{
		private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		public static Object Load(string path, Type type)
		{
			string file = Path.Combine(Host.ResourcesRoot, "Resources", path);
			if (type.IsAssignableFrom(typeof(GameObject)) && File.Exists(file + ".prefab.json"))
			{
				return Cached("prefab:" + path, () => LayoutLoader.LoadPrefab(file + ".prefab.json"));
			}
			if (type.IsAssignableFrom(typeof(TextAsset)) && File.Exists(file + ".json"))
			{
				return Cached("text:" + path, () => new TextAsset(File.ReadAllText(file + ".json")));
			}
			if (type == typeof(Object) || type == typeof(GameObject) || type == typeof(TextAsset) || typeof(Component).IsAssignableFrom(type))
			{
				return null;
			}
			return Cached(type.FullName + ":" + path, () => (Object)Activator.CreateInstance(type));
		}

		private static Object Cached(string key, Func<Object> load)
		{
			Object o;
			if (!cache.TryGetValue(key, out o))
			{
				o = load();
				o.name = key.StartsWith("prefab:") ? o.name : Path.GetFileName(key.Substring(key.IndexOf(':') + 1));
				cache[key] = o;
			}
			return o;
		}

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }

		internal static void Clear()
		{
			foreach (Object o in cache.Values)
			{
				o.destroyed = true;
			}
			cache.Clear();
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		internal static string active = "";

		public static Scene GetActiveScene() { return new Scene { name = active }; }

		// At the end of the current frame (at once when no frame runs): destroys every root object not kept by
		// DontDestroyOnLoad, then builds <Host.ResourcesRoot>/Scenes/<sceneName>.json.
		public static void LoadScene(string sceneName)
		{
			if (Host.inFrame)
			{
				Host.pendingScene = sceneName;
				return;
			}
			foreach (GameObject go in GameObject.all.ToArray())
			{
				if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad)
				{
					Host.DestroyNow(go);
				}
			}
			GameObject.all.RemoveAll(g => g.destroyed);
			active = sceneName;
			LayoutLoader.LoadScene(System.IO.Path.Combine(Host.ResourcesRoot, "Scenes", sceneName + ".json"));
		}
	}
}
