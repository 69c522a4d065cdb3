// Stand-in for UnityEngine (Unity engine): Resources, loading from the `Resources` folder beside the running
// assembly. Text files (.json .txt .bytes .csv ...) are TextAssets; a .json file asked for as a ScriptableObject
// fills one (JsonUtility); missing art and sound is a blank placeholder object of the asked type.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] m_Bytes;
		public TextAsset() : this("") { }
		public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }
		internal TextAsset(byte[] bytes) { m_Bytes = bytes; }
		public string text => Encoding.UTF8.GetString(m_Bytes);
		public byte[] bytes => m_Bytes;
		public override string ToString() => text;
	}

	public class ResourceRequest : AsyncOperation
	{
		internal Object m_Asset;
		public Object asset => m_Asset;
	}

	public static class Resources
	{
		static readonly string[] s_TextExt = { ".json", ".txt", ".bytes", ".csv", ".xml", ".html", ".htm", ".yaml", ".fnt" };
		static readonly Dictionary<string, Type> s_ByExt = new Dictionary<string, Type>
		{
			{ ".wav", typeof(Object).Assembly.GetType("UnityEngine.AudioClip") }, { ".ogg", typeof(Object).Assembly.GetType("UnityEngine.AudioClip") },
			{ ".mp3", typeof(Object).Assembly.GetType("UnityEngine.AudioClip") }, { ".png", typeof(Object).Assembly.GetType("UnityEngine.Texture2D") },
			{ ".jpg", typeof(Object).Assembly.GetType("UnityEngine.Texture2D") }, { ".mat", typeof(Object).Assembly.GetType("UnityEngine.Material") },
		};
		static readonly Dictionary<(string, Type), Object> s_Cache = new Dictionary<(string, Type), Object>();

		/// <summary>The folder assets load from (AppContext.BaseDirectory/Resources).</summary>
		public static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

		public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
		public static Object Load(string path) => Load(path, typeof(Object));
		public static Object Load(string path, Type systemTypeInstance)
		{
			var key = (path, systemTypeInstance);
			if (s_Cache.TryGetValue(key, out var o) && o) return o;
			o = Find(path, systemTypeInstance);
			if (o != null) s_Cache[key] = o;
			return o;
		}

		public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));
		public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));
		public static ResourceRequest LoadAsync(string path, Type type)
		{
			var r = new ResourceRequest { m_Asset = Load(path, type) };
			r.Queue();
			return r;
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			var dir = Path.Combine(Root, path);
			if (!Directory.Exists(dir)) return new T[0];
			return Directory.GetFiles(dir).Select(f => Path.Combine(path, Path.GetFileNameWithoutExtension(f)))
				.Distinct().Select(p => Load(p, typeof(T)) as T).Where(a => a != null).ToArray();
		}

		/// <summary>
		/// The body is empty, so the asset stays in the cache and can still be used. Unity instead
		/// unloads the asset from memory.
		/// </summary>
		public static void UnloadAsset(Object assetToUnload) { }
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation().Queue();
		internal static void Reset() => s_Cache.Clear();

		static Object Find(string path, Type type)
		{
			string file = null, dir = Path.GetDirectoryName(Path.Combine(Root, path));
			if (Directory.Exists(dir))
				file = Directory.GetFiles(dir, Path.GetFileName(path) + ".*").OrderBy(f => f).FirstOrDefault();
			string ext = file == null ? null : Path.GetExtension(file).ToLowerInvariant();
			Object asset = null;
			if (file != null && s_TextExt.Contains(ext))
			{
				if (type.IsAssignableFrom(typeof(TextAsset))) asset = new TextAsset(File.ReadAllBytes(file));
				else if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract && ext == ".json")
				{
					var so = ScriptableObject.CreateInstance(type);
					JsonUtility.FromJsonOverwrite(File.ReadAllText(file), so);
					asset = so;
				}
			}
			// When no file matches, a concrete type still gets a blank placeholder named after the
			// path: a prefab GameObject, a component on one, or a blank object. Unity returns null
			// for any missing asset. Abstract and plain Object requests fall back to the file's
			// kind and give null when there is no match.
			if (asset == null)
			{
				var t = type;
				if (t.IsAbstract || t == typeof(Object))
				{
					// an untyped load: the file's kind decides; a missing asset is null, as in Unity
					if (file == null || !s_ByExt.TryGetValue(ext, out t) || t == null || !type.IsAssignableFrom(t)) return null;
				}
				if (typeof(ScriptableObject).IsAssignableFrom(t)) asset = ScriptableObject.CreateInstance(t);
				else if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
				{
					var go = Engine.MakePrefab(new GameObject(Path.GetFileName(path)));
					asset = t == typeof(GameObject) ? (Object)go : go.GetComponent(t) ?? go.AddComponent(t);
				}
				else asset = (Object)Cloner.Blank(t);
			}
			asset.name = Path.GetFileName(path);
			return asset;
		}
	}
}
