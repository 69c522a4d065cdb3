// Stand-in for UnityEngine.SceneManagement (Unity engine): scenes whose content is built by code that the
// host registers (SceneManager.Register, not Unity API), loaded/unloaded synchronously or over a few frames;
// and UnityEngine.AsyncOperation.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		Action<AsyncOperation> m_Completed;
		public float progress { get; internal set; }
		public bool isDone { get; private set; }
		public bool allowSceneActivation { get; set; } = true;
		/// <summary>
		/// The value is only stored and nothing in this stub reads it. Unity uses it to order
		/// queued async operations.
		/// </summary>
		public int priority { get; set; }
		/// <summary>Raised when done; a handler added after that is called at once (as in Unity).</summary>
		public event Action<AsyncOperation> completed
		{
			add { if (isDone) value?.Invoke(this); else m_Completed += value; }
			remove => m_Completed -= value;
		}
		/// <summary>Called by the engine at the end of each frame until isDone.</summary>
		internal virtual void Tick() => Complete();
		internal void Complete()
		{
			if (isDone) return;
			progress = 1f;
			isDone = true;
			var c = m_Completed;
			m_Completed = null;
			try { c?.Invoke(this); } catch (Exception e) { Debug.LogException(e); }
		}
		internal AsyncOperation Queue() { Engine.s_AsyncOps.Add(this); return this; }
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	internal sealed class SceneData
	{
		public string Name;
		public int Handle, BuildIndex;
		public bool Loaded;
	}

	public struct Scene
	{
		readonly SceneData m_Data;
		internal Scene(SceneData data) { m_Data = data; }
		internal SceneData Data => m_Data;

		public string name => m_Data?.Name;
		/// <summary>
		/// The path is built from the scene name under a fixed Assets/Scenes folder. Unity gives
		/// the path of the scene asset as listed in the build settings.
		/// </summary>
		public string path => m_Data == null ? null : "Assets/Scenes/" + m_Data.Name + ".unity";
		public int buildIndex => m_Data?.BuildIndex ?? -1;
		public bool isLoaded => m_Data != null && m_Data.Loaded;
		public int handle => m_Data?.Handle ?? 0;
		public bool IsValid() => m_Data != null;
		public int rootCount => Roots().Count();
		public GameObject[] GetRootGameObjects() => Roots().ToArray();
		public void GetRootGameObjects(List<GameObject> rootGameObjects) { rootGameObjects.Clear(); rootGameObjects.AddRange(Roots()); }

		IEnumerable<GameObject> Roots()
		{
			var d = m_Data;
			return Engine.s_GameObjects.Where(g => !g.m_Destroyed && g.m_Scene == d && d != null && g.transform.m_Parent == null);
		}

		public static bool operator ==(Scene a, Scene b) => a.m_Data == b.m_Data;
		public static bool operator !=(Scene a, Scene b) => a.m_Data != b.m_Data;
		public override bool Equals(object o) => o is Scene s && s == this;
		public override int GetHashCode() => handle;
	}

	public static class SceneManager
	{
		static readonly Dictionary<string, Action> s_Builders = new Dictionary<string, Action>();
		static readonly List<string> s_Order = new List<string>();
		static readonly List<SceneData> s_Scenes = new List<SceneData>();
		static SceneData s_Active, s_Loading, s_DontDestroy;
		static int s_Handles;
		internal static double s_LevelLoadTime;

		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
		public static event UnityAction<Scene> sceneUnloaded;
		public static event UnityAction<Scene, Scene> activeSceneChanged;

		/// <summary>Not Unity: the host registers each scene as code that builds its GameObjects.
		/// Scenes get build indices in registration order.</summary>
		public static void Register(string sceneName, Action build)
		{
			if (!s_Order.Contains(sceneName)) s_Order.Add(sceneName);
			s_Builders[sceneName] = build;
		}

		/// <summary>Where new GameObjects go: the scene being built, else the active scene.</summary>
		internal static SceneData TargetScene => s_Loading ?? Active;
		static SceneData Active => s_Active ?? (s_Active = NewScene("Untitled", -1));
		internal static SceneData DontDestroyOnLoadScene => s_DontDestroy ?? (s_DontDestroy = new SceneData { Name = "DontDestroyOnLoad", Handle = ++s_Handles, BuildIndex = -1, Loaded = true });

		static SceneData NewScene(string name, int index)
		{
			var d = new SceneData { Name = name, Handle = ++s_Handles, BuildIndex = index, Loaded = true };
			s_Scenes.Add(d);
			return d;
		}

		public static int sceneCount => s_Scenes.Count;
		public static int sceneCountInBuildSettings => s_Order.Count;
		public static Scene GetActiveScene() => new Scene(Active);
		public static Scene GetSceneAt(int index) => new Scene(s_Scenes[index]);
		public static Scene GetSceneByName(string name) => new Scene(s_Scenes.FirstOrDefault(s => s.Name == name));
		public static Scene GetSceneByBuildIndex(int index) => new Scene(s_Scenes.FirstOrDefault(s => s.BuildIndex == index));

		public static bool SetActiveScene(Scene scene)
		{
			if (scene.Data == null || !scene.Data.Loaded || !s_Scenes.Contains(scene.Data)) return false;
			var old = GetActiveScene();
			s_Active = scene.Data;
			if (old != scene) activeSceneChanged?.Invoke(old, scene);
			return true;
		}

		/// <summary>Built at once when called outside a frame (the host); at the end of this frame otherwise.</summary>
		public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			if (!Check(sceneName)) return;
			var op = new LoadOperation(sceneName, mode, true);
			if (Engine.InFrame) op.Queue(); else op.Activate();
		}
		public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => LoadScene(s_Order[sceneBuildIndex], mode);

		/// <summary>Progress climbs over three frames to exactly 0.9 and waits there while allowSceneActivation is false.</summary>
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) =>
			Check(sceneName) ? new LoadOperation(sceneName, mode, false).Queue() : null;
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => LoadSceneAsync(s_Order[sceneBuildIndex], mode);

		public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));
		public static AsyncOperation UnloadSceneAsync(Scene scene)
		{
			if (scene.Data == null || !scene.Data.Loaded) { Debug.LogError("Scene to unload is invalid"); return null; }
			return new UnloadOperation(scene.Data).Queue();
		}

		static bool Check(string name)
		{
			if (s_Builders.ContainsKey(name)) return true;
			Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
			return false;
		}

		static void Unload(SceneData d)
		{
			foreach (var go in new Scene(d).GetRootGameObjects()) Engine.DestroyNow(go);
			d.Loaded = false;
			s_Scenes.Remove(d);
			if (s_Active == d) s_Active = s_Scenes.FirstOrDefault(s => s.Loaded);
			sceneUnloaded?.Invoke(new Scene(d));
		}

		sealed class LoadOperation : AsyncOperation
		{
			readonly string m_Name;
			readonly LoadSceneMode m_Mode;
			int m_Stage;

			public LoadOperation(string name, LoadSceneMode mode, bool immediate)
			{
				m_Name = name; m_Mode = mode;
				if (immediate) { m_Stage = 3; progress = 0.9f; }
			}

			internal override void Tick()
			{
				if (m_Stage < 3)
				{
					m_Stage++;
					progress = m_Stage == 1 ? 0.3f : m_Stage == 2 ? 0.6f : 0.9f;
					return;
				}
				if (allowSceneActivation) Activate();
			}

			internal void Activate()
			{
				if (m_Mode == LoadSceneMode.Single)
					foreach (var d in s_Scenes.ToArray()) Unload(d);
				var scene = NewScene(m_Name, s_Order.IndexOf(m_Name));
				if (m_Mode == LoadSceneMode.Single || s_Active == null) s_Active = scene;
				s_LevelLoadTime = Time.timeAsDouble;
				var outer = s_Loading;
				s_Loading = scene;
				Engine.BeginDefer();
				try { s_Builders[m_Name](); }
				catch (Exception e) { Debug.LogException(e); }
				finally { s_Loading = outer; }
				Engine.EndDefer(true);
				Complete();
				sceneLoaded?.Invoke(new Scene(scene), m_Mode);
			}
		}

		sealed class UnloadOperation : AsyncOperation
		{
			readonly SceneData m_Scene;
			public UnloadOperation(SceneData d) { m_Scene = d; }
			internal override void Tick()
			{
				if (m_Scene.Loaded) Unload(m_Scene);
				Complete();
			}
		}

		internal static void Reset()
		{
			s_Builders.Clear(); s_Order.Clear(); s_Scenes.Clear();
			s_Active = s_Loading = s_DontDestroy = null;
			sceneLoaded = null; sceneUnloaded = null; activeSceneChanged = null;
			s_LevelLoadTime = 0;
		}
	}
}
