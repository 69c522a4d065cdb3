// Stand-in for UnityEngine (Unity engine): the player loop that Unity runs natively, plus the lifecycle
// bookkeeping (Awake/OnEnable/Start/Update.../OnDisable/OnDestroy found by reflection, as Unity does).
// `Engine` itself is not a Unity type: it is the host's and the tests' entry to drive frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	/// <summary>Non-Unity: drives the simulated player loop (fixed 60 frames per second of simulated time).</summary>
	public static class Engine
	{
		public const float FrameSeconds = 1f / 60f;

		/// <summary>Project Settings > Script Execution Order: lower runs first (the host fills it).</summary>
		public static readonly Dictionary<Type, int> ExecutionOrder = new Dictionary<Type, int>();

		/// <summary>True once Application.Quit / Engine.Quit has run.</summary>
		public static bool HasQuit { get; private set; }
		public static bool InFrame { get; private set; }

		internal static readonly List<GameObject> s_GameObjects = new List<GameObject>();
		internal static readonly List<ScriptableObject> s_ScriptableObjects = new List<ScriptableObject>();
		static readonly List<Component> s_Updatables = new List<Component>();
		static Component[] s_UpdateSnapshot = new Component[0];
		static bool s_UpdateDirty;
		static readonly List<Component> s_PendingStart = new List<Component>();
		static readonly Stack<List<Component>> s_Deferred = new Stack<List<Component>>();
		static readonly List<Object> s_PendingDestroy = new List<Object>();
		static readonly List<KeyValuePair<Object, double>> s_TimedDestroy = new List<KeyValuePair<Object, double>>();
		internal static readonly List<AsyncOperation> s_AsyncOps = new List<AsyncOperation>();
		internal static int s_Seq;

		// ---------------------------------------------------------------- the loop

		/// <summary>One frame: fixed updates + physics, Update, coroutines and invokes, LateUpdate, canvases, OnGUI,
		/// end-of-frame coroutines, destroys, async operations (scene loads), PlayerPrefs written if changed.</summary>
		public static void Step()
		{
			if (InFrame) throw new InvalidOperationException("Engine.Step called from inside a frame");
			InFrame = true;
			try
			{
				Time.BeginFrame(FrameSeconds);
				Input.BeginFrame();
				while (Time.NextFixedStep())
				{
					RunStarts();
					Dispatch(m => m.FixedUpdate);
					Physics2D.Simulate(Time.fixedDeltaTime);
					Coroutines.Resume(Coroutines.Kind.Fixed);
					Time.EndFixedStep();
				}
				RunStarts();
				Dispatch(m => m.Update);
				Coroutines.Resume(Coroutines.Kind.Frame);
				Coroutines.RunInvokes();
				RunStarts();
				Dispatch(m => m.LateUpdate);
				Canvas.ForceUpdateCanvases();   // Unity lays canvases out before rendering
				GUI.Repaint(() => Dispatch(m => m.OnGUI));   // OnGUI's repaint pass, once a frame (nothing is drawn)
				Coroutines.Resume(Coroutines.Kind.EndOfFrame);
				ProcessDestroys();
				for (int i = 0; i < s_AsyncOps.Count; i++)
				{
					var op = s_AsyncOps[i];
					try { op.Tick(); } catch (Exception e) { Debug.LogException(e); op.Complete(); }
					if (op.isDone) s_AsyncOps.RemoveAt(i--);
				}
				ProcessDestroys();
				PlayerPrefs.Flush(false);
			}
			finally { InFrame = false; }
		}

		/// <summary>Runs frames for that much simulated (unscaled) time.</summary>
		public static void Run(float seconds)
		{
			int n = Math.Max(1, (int)Math.Round(seconds / FrameSeconds));
			for (int i = 0; i < n && !HasQuit; i++) Step();
		}

		/// <summary>Runs frames until the condition holds (true) or the time is used up (false).</summary>
		public static bool RunUntil(Func<bool> condition, float maxSeconds)
		{
			for (float t = 0; t < maxSeconds && !HasQuit; t += FrameSeconds)
			{
				if (condition()) return true;
				Step();
			}
			return condition();
		}

		/// <summary>Sends OnApplicationQuit to every active script (once), saves PlayerPrefs.</summary>
		public static void Quit()
		{
			if (HasQuit) return;
			HasQuit = true;
			Broadcast(m => m.OnApplicationQuit, null);
			PlayerPrefs.Flush(true);
		}

		/// <summary>The app going to the background (true) or back (false): OnApplicationPause / OnApplicationFocus.</summary>
		public static void Pause(bool paused)
		{
			if (paused) { Broadcast(m => m.OnApplicationPause, true); Broadcast(m => m.OnApplicationFocus, false); }
			else { Broadcast(m => m.OnApplicationFocus, true); Broadcast(m => m.OnApplicationPause, false); }
		}

		/// <summary>Forgets every object, scene, time, input and setting, so a test can boot again.</summary>
		public static void Reset()
		{
			PlayerPrefs.Flush(true);
			// The session ends as a player's does: every object is destroyed (OnDisable, OnDestroy), so what they subscribed to lets go
			foreach (var go in s_GameObjects.ToArray())
				if (!go.m_Destroyed && go.transform.m_Parent == null) DestroyGameObject(go);
			foreach (var go in s_GameObjects.ToArray())
			{
				go.m_Destroyed = true;
				foreach (var c in go.m_Components) c.m_Destroyed = true;
			}
			foreach (var so in s_ScriptableObjects) so.m_Destroyed = true;
			s_GameObjects.Clear(); s_ScriptableObjects.Clear(); s_Updatables.Clear(); s_UpdateSnapshot = new Component[0];
			s_PendingStart.Clear(); s_Deferred.Clear(); s_PendingDestroy.Clear(); s_TimedDestroy.Clear(); s_AsyncOps.Clear();
			ExecutionOrder.Clear(); s_OrderCache.Clear();
			HasQuit = false; InFrame = false;
			Coroutines.Reset(); Time.Reset(); Input.Reset(); Screen.Reset(); Physics2D.Reset(); Camera.s_Cameras.Clear();
			SceneManager.Reset(); PlayerPrefs.Reset(); Resources.Reset(); QualitySettings.Reset();
			RenderSettings.Reset(); AudioListener.pause = false; Application.Reset(); Random.InitState(0x2545F491);
			Resetting?.Invoke();
		}

		/// <summary>Other stand-in areas hook their own static state here (from their static constructors).</summary>
		internal static event Action Resetting;

		/// <summary>Marks a GameObject hierarchy as a prefab asset: out of every scene, no messages.
		/// Instantiate it to get a live copy (whose Awake/OnEnable run at once). Build it inside
		/// a scene build or <see cref="Build"/>, or add its components after this call.</summary>
		public static GameObject MakePrefab(GameObject root)
		{
			root.transform.SetParent(null, false);
			bool was = root.activeInHierarchy;
			root.m_IsAsset = true;
			root.m_Scene = null;
			if (was) HierarchyChanged(root);
			return root;
		}

		/// <summary>Runs the build with Awake/OnEnable held back until it returns; then they run in
		/// script execution order for every active object built (as on a scene load).</summary>
		public static void Build(Action build)
		{
			BeginDefer();
			try { build(); }
			catch (Exception e) { Debug.LogException(e); }
			finally { EndDefer(true); }
		}

		// ---------------------------------------------------------------- messages

		internal static int OrderOf(Type t)
		{
			if (ExecutionOrder.TryGetValue(t, out int o)) return o;
			if (!s_OrderCache.TryGetValue(t, out o))
				s_OrderCache[t] = o = t.GetCustomAttribute<DefaultExecutionOrder>(false)?.order ?? 0;
			return o;
		}
		static readonly Dictionary<Type, int> s_OrderCache = new Dictionary<Type, int>();

		static int Compare(Component a, Component b)
		{
			int c = OrderOf(a.GetType()).CompareTo(OrderOf(b.GetType()));
			return c != 0 ? c : a.m_Seq.CompareTo(b.m_Seq);
		}

		internal static object Call(object target, MethodInfo m, object arg = null, bool hasArg = false)
		{
			if (m == null) return null;
			try
			{
				return m.GetParameters().Length == 0 ? m.Invoke(target, null) : m.Invoke(target, new[] { hasArg ? arg : null });
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, target as Object); }
			catch (Exception e) { Debug.LogException(e, target as Object); }
			return null;
		}

		static void Broadcast(Func<Messages, MethodInfo> pick, object arg)
		{
			foreach (var go in s_GameObjects.ToArray())
			{
				if (go.m_Destroyed || !go.activeInHierarchy) continue;
				foreach (var c in go.m_Components.ToArray())
					if (!c.m_Destroyed && c.m_Awoken) Call(c, pick(Messages.Of(c.GetType())), arg, true);
			}
			foreach (var so in s_ScriptableObjects.ToArray()) Call(so, pick(Messages.Of(so.GetType())), arg, true);
		}

		static void Dispatch(Func<Messages, MethodInfo> pick)
		{
			if (s_UpdateDirty)
			{
				s_Updatables.RemoveAll(c => c.m_Destroyed);
				s_UpdateSnapshot = s_Updatables.ToArray();
				Array.Sort(s_UpdateSnapshot, Compare);
				s_UpdateDirty = false;
			}
			foreach (var c in s_UpdateSnapshot)
			{
				if (c.m_Destroyed || !c.m_Started || !c.IsActiveEnabled()) continue;
				var m = pick(Messages.Of(c.GetType()));
				if (m != null) Call(c, m);
			}
		}

		static void RunStarts()
		{
			for (int pass = 0; pass < 8 && s_PendingStart.Count > 0; pass++)
			{
				var ready = s_PendingStart.Where(c => !c.m_Destroyed && c.IsActiveEnabled()).ToList();
				if (ready.Count == 0) break;
				ready.Sort(Compare);
				foreach (var c in ready)
				{
					s_PendingStart.Remove(c);
					c.m_PendingStart = false;
					if (c.m_Destroyed || c.m_Started || !c.IsActiveEnabled()) continue;
					c.m_Started = true;
					var r = Call(c, Messages.Of(c.GetType()).Start);
					if (r is IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
				}
				s_PendingStart.RemoveAll(c => c.m_Destroyed);
			}
		}

		// ---------------------------------------------------------------- lifecycle

		internal static bool Deferring => s_Deferred.Count > 0;
		internal static void BeginDefer() => s_Deferred.Push(new List<Component>());

		internal static void EndDefer(bool byExecutionOrder)
		{
			var list = s_Deferred.Pop();
			if (byExecutionOrder) list.Sort(Compare);
			foreach (var c in list) Awaken(c);
		}

		/// <summary>A component that became part of an active hierarchy: Awake once, then OnEnable if enabled.</summary>
		internal static void Awaken(Component c)
		{
			if (c.m_Destroyed || !c.gameObject.activeInHierarchy) return;
			if (!c.m_Awoken)
			{
				if (Deferring) { if (!s_Deferred.Peek().Contains(c)) s_Deferred.Peek().Add(c); return; }
				c.m_Awoken = true;
				var msg = Messages.Of(c.GetType());
				if (msg.HasUpdates) { s_Updatables.Add(c); s_UpdateDirty = true; }
				Call(c, msg.Awake);
				if (c.m_Destroyed) return;
			}
			SyncEnabled(c);
		}

		/// <summary>Fires OnEnable/OnDisable so they follow enabled && activeInHierarchy.</summary>
		internal static void SyncEnabled(Component c)
		{
			bool want = c.m_Awoken && !c.m_Destroyed && !c.m_Dying && c.IsActiveEnabled();
			if (want == c.m_EnabledCalled) return;
			c.m_EnabledCalled = want;
			var msg = Messages.Of(c.GetType());
			if (want)
			{
				if (!c.m_Started && !c.m_PendingStart && (msg.Start != null || msg.HasUpdates))
				{
					c.m_PendingStart = true;
					s_PendingStart.Add(c);
				}
				Call(c, msg.OnEnable);
			}
			else
			{
				Call(c, msg.OnDisable);
			}
		}

		/// <summary>A GameObject's activeInHierarchy may have changed: walk its subtree.</summary>
		internal static void HierarchyChanged(GameObject go)
		{
			foreach (var c in go.m_Components.ToArray())
			{
				if (c.m_Destroyed) continue;
				if (go.activeInHierarchy) Awaken(c);
				else { SyncEnabled(c); if (c is MonoBehaviour mb) Coroutines.StopAll(mb); }
			}
			foreach (var child in go.transform.m_Children.ToArray())
				if (child.gameObject.m_ActiveSelf) HierarchyChanged(child.gameObject);
		}

		internal static void ScriptableCreated(ScriptableObject so)
		{
			s_ScriptableObjects.Add(so);
			var msg = Messages.Of(so.GetType());
			Call(so, msg.Awake);
			so.m_EnabledCalled = true;
			Call(so, msg.OnEnable);
		}

		// ---------------------------------------------------------------- destruction

		internal static void Destroy(Object obj, float t)
		{
			if ((object)obj == null || obj.m_Destroyed) return;
			if (t > 0f) s_TimedDestroy.Add(new KeyValuePair<Object, double>(obj, Time.timeAsDouble + t));
			else if (!s_PendingDestroy.Contains(obj)) s_PendingDestroy.Add(obj);
		}

		static void ProcessDestroys()
		{
			for (int i = 0; i < s_TimedDestroy.Count; i++)
				if (s_TimedDestroy[i].Value <= Time.timeAsDouble)
				{
					if (!s_PendingDestroy.Contains(s_TimedDestroy[i].Key)) s_PendingDestroy.Add(s_TimedDestroy[i].Key);
					s_TimedDestroy.RemoveAt(i--);
				}
			while (s_PendingDestroy.Count > 0)
			{
				var o = s_PendingDestroy[0];
				s_PendingDestroy.RemoveAt(0);
				DestroyNow(o);
			}
		}

		internal static void DestroyNow(Object o)
		{
			if ((object)o == null || o.m_Destroyed) return;
			switch (o)
			{
				case GameObject go: DestroyGameObject(go); break;
				case Transform _:
					Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
					break;
				case Component c:
					c.m_Dying = true;
					SyncEnabled(c);
					if (c.m_Awoken) Call(c, Messages.Of(c.GetType()).OnDestroy);
					c.gameObject.m_Components.Remove(c);
					Forget(c);
					break;
				case ScriptableObject so:
					if (so.m_EnabledCalled) { so.m_EnabledCalled = false; Call(so, Messages.Of(so.GetType()).OnDisable); }
					Call(so, Messages.Of(so.GetType()).OnDestroy);
					so.m_Destroyed = true;
					s_ScriptableObjects.Remove(so);
					break;
				default: o.m_Destroyed = true; break;
			}
		}

		static void DestroyGameObject(GameObject go)
		{
			var all = new List<GameObject>();
			Collect(go, all);
			foreach (var g in all)
				foreach (var c in g.m_Components.ToArray()) { c.m_Dying = true; SyncEnabled(c); }
			foreach (var g in all)
				foreach (var c in g.m_Components.ToArray())
					if (c.m_Awoken && !c.m_Destroyed) Call(c, Messages.Of(c.GetType()).OnDestroy);
			var p = go.transform.m_Parent;
			if (p != null) p.m_Children.Remove(go.transform);
			go.transform.m_Parent = null;
			foreach (var g in all)
			{
				foreach (var c in g.m_Components) Forget(c);
				g.m_Destroyed = true;
				s_GameObjects.Remove(g);
			}
		}

		static void Collect(GameObject go, List<GameObject> all)
		{
			all.Add(go);
			foreach (var c in go.transform.m_Children) Collect(c.gameObject, all);
		}

		static void Forget(Component c)
		{
			c.m_Destroyed = true;
			c.OnEngineRemoved();
			if (c is MonoBehaviour mb) { Coroutines.StopAll(mb); Coroutines.CancelInvokes(mb, null); }
			s_PendingStart.Remove(c);
			s_UpdateDirty = true;
		}
	}

	/// <summary>The Unity messages a type answers (found by reflection, most-derived declaration wins).</summary>
	internal sealed class Messages
	{
		public MethodInfo Awake, OnEnable, Start, Update, FixedUpdate, LateUpdate, OnGUI, OnDisable, OnDestroy;
		public MethodInfo OnApplicationPause, OnApplicationFocus, OnApplicationQuit, OnCollisionEnter2D;
		public bool HasUpdates;
		static readonly Dictionary<Type, Messages> s_Cache = new Dictionary<Type, Messages>();

		public static Messages Of(Type t)
		{
			if (s_Cache.TryGetValue(t, out var m)) return m;
			m = new Messages
			{
				Awake = Find(t, "Awake"), OnEnable = Find(t, "OnEnable"), Start = Find(t, "Start"),
				Update = Find(t, "Update"), FixedUpdate = Find(t, "FixedUpdate"), LateUpdate = Find(t, "LateUpdate"), OnGUI = Find(t, "OnGUI"),
				OnDisable = Find(t, "OnDisable"), OnDestroy = Find(t, "OnDestroy"),
				OnApplicationPause = Find(t, "OnApplicationPause", typeof(bool)),
				OnApplicationFocus = Find(t, "OnApplicationFocus", typeof(bool)),
				OnApplicationQuit = Find(t, "OnApplicationQuit"),
				OnCollisionEnter2D = Find(t, "OnCollisionEnter2D", typeof(Collision2D)),
			};
			m.HasUpdates = m.Update != null || m.FixedUpdate != null || m.LateUpdate != null || m.OnGUI != null;
			return s_Cache[t] = m;
		}

		internal static MethodInfo Find(Type t, string name, Type arg = null)
		{
			const BindingFlags f = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				MethodInfo zero = null;
				foreach (var m in t.GetMethods(f))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					var ps = m.GetParameters();
					if (ps.Length == 1 && arg != null && ps[0].ParameterType.IsAssignableFrom(arg)) return m;
					if (ps.Length == 0) zero = m;
				}
				if (zero != null) return zero;
			}
			return null;
		}
	}
}
