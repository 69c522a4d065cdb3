// Stand-in for UnityEngine (Unity engine): GameObject, Component, Behaviour, SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public sealed class GameObject : Object
	{
		[NonSerialized] internal readonly List<Component> m_Components = new List<Component>();
		[NonSerialized] internal Transform m_Transform;
		[NonSerialized] internal bool m_ActiveSelf = true;
		[NonSerialized] internal bool m_IsAsset;
		[NonSerialized] internal SceneData m_Scene;   // meaningful on root objects
		[NonSerialized] string m_Tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, Type.EmptyTypes) { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			m_Scene = SceneManager.TargetScene;
			Engine.s_GameObjects.Add(this);
			m_Transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
			m_Transform.m_GameObject = this;
			m_Transform.m_Seq = ++Engine.s_Seq;
			m_Components.Add(m_Transform);
			foreach (var t in components)
				if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
		}

		public GameObject gameObject => this;
		public Transform transform => m_Transform;
		public int layer { get; set; }
		/// <summary>
		/// Any string is accepted here, and null becomes "Untagged"; Unity throws when a tag that
		/// is not defined is assigned.
		/// </summary>
		public string tag { get => m_Tag; set => m_Tag = value ?? "Untagged"; }
		public bool CompareTag(string tag) => m_Tag == tag;
		public bool activeSelf => m_ActiveSelf;
		public bool activeInHierarchy => ActiveInTree(true);
		public bool isStatic { get; set; }
		public Scene scene => new Scene(Root.m_Scene);
		internal GameObject Root { get { var t = m_Transform; while (t.m_Parent != null) t = t.m_Parent; return t.m_GameObject; } }

		/// <summary>All ancestors active (and, with realOnly, a live scene object rather than a prefab asset).</summary>
		internal bool ActiveInTree(bool realOnly)
		{
			for (var t = m_Transform; ; t = t.m_Parent)
			{
				var g = t.m_GameObject;
				if (!g.m_ActiveSelf) return false;
				if (t.m_Parent == null) return !realOnly || (!g.m_IsAsset && !g.m_Destroyed);
			}
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value || m_Destroyed) return;
			bool was = activeInHierarchy;
			m_ActiveSelf = value;
			if (was != activeInHierarchy) Engine.HierarchyChanged(this);
		}

		// ------------------------------------------------------------ components
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type componentType)
		{
			if (componentType == typeof(Transform)) return null;
			if (componentType == typeof(RectTransform)) return m_Transform is RectTransform ? null : ReplaceTransform();
			foreach (var rc in componentType.GetCustomAttributes<RequireComponent>(true))
				foreach (var rt in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (rt != null && GetComponent(rt) == null) AddComponent(rt);
			// DisallowMultipleComponent is not checked here, so a second instance is added; Unity
			// refuses it and returns null.
			return AddComponentRaw(componentType);
		}

		internal Component AddComponentRaw(Type t)
		{
			Component c;
			var prev = Component.s_Constructing;
			Component.s_Constructing = this;
			try { c = (Component)Activator.CreateInstance(t, true); }
			finally { Component.s_Constructing = prev; }
			c.m_GameObject = this;
			c.m_Seq = ++Engine.s_Seq;
			m_Components.Add(c);
			c.OnEngineAdded();
			Engine.Awaken(c);
			return c;
		}

		RectTransform ReplaceTransform()
		{
			var old = m_Transform;
			var rt = new RectTransform { m_GameObject = this, m_Seq = old.m_Seq };
			rt.m_LocalRotation = old.m_LocalRotation;
			rt.m_LocalScale = old.m_LocalScale;
			rt.m_Parent = old.m_Parent;
			if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
			rt.m_Children.AddRange(old.m_Children);
			foreach (var ch in rt.m_Children) ch.m_Parent = rt;
			m_Components[0] = rt;
			m_Transform = rt;
			old.m_Destroyed = true;
			rt.localPosition = old.m_LocalPosition;
			return rt;
		}

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(Type type)
		{
			foreach (var c in m_Components)
				if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public Component GetComponent(string type) => m_Components.FirstOrDefault(c => !c.m_Destroyed && c.GetType().Name == type);
		public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }
		public T[] GetComponents<T>() => m_Components.Where(c => !c.m_Destroyed && c is T).Cast<T>().ToArray();
		public Component[] GetComponents(Type type) => m_Components.Where(c => !c.m_Destroyed && type.IsInstanceOfType(c)).ToArray();
		public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }

		public T GetComponentInChildren<T>(bool includeInactive = false) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
		public Component GetComponentInChildren(Type type, bool includeInactive = false) => InChildren(type, includeInactive).FirstOrDefault();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => InChildren(typeof(T), includeInactive).Cast<T>().ToArray();
		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => InChildren(type, includeInactive).ToArray();
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }
		public void GetComponentsInChildren<T>(List<T> results) => GetComponentsInChildren(false, results);

		public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T));
		public T GetComponentInParent<T>(bool includeInactive) => (T)(object)InParent(typeof(T), includeInactive).FirstOrDefault();
		public Component GetComponentInParent(Type type) => InParent(type, false).FirstOrDefault();
		public T[] GetComponentsInParent<T>(bool includeInactive = false) => InParent(typeof(T), includeInactive).Cast<T>().ToArray();

		IEnumerable<Component> InChildren(Type type, bool includeInactive)
		{
			if (!includeInactive && !ActiveInTree(false)) yield break;
			var stack = new Stack<Transform>();
			stack.Push(m_Transform);
			while (stack.Count > 0)
			{
				var t = stack.Pop();
				foreach (var c in t.m_GameObject.m_Components.ToArray())
					if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
				for (int i = t.m_Children.Count - 1; i >= 0; i--)
					if (includeInactive || t.m_Children[i].m_GameObject.m_ActiveSelf) stack.Push(t.m_Children[i]);
			}
		}

		IEnumerable<Component> InParent(Type type, bool includeInactive)
		{
			for (var t = m_Transform; t != null; t = t.m_Parent)
			{
				if (!includeInactive && !t.m_GameObject.ActiveInTree(false)) continue;
				foreach (var c in t.m_GameObject.m_Components.ToArray())
					if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
			}
		}

		// ------------------------------------------------------------ find
		/// <summary>An active GameObject by name, or by path ("A/B", "/Root/A").</summary>
		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			bool rooted = name[0] == '/';
			var parts = name.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			foreach (var go in Engine.s_GameObjects.ToArray())
			{
				if (go.m_Destroyed || go.name != parts[parts.Length - 1] || !go.activeInHierarchy) continue;
				var t = go.m_Transform.m_Parent;
				bool ok = true;
				for (int i = parts.Length - 2; i >= 0 && ok; i--, t = t?.m_Parent) ok = t != null && t.name == parts[i];
				if (ok && (!rooted || t == null)) return go;
			}
			return null;
		}
		/// <summary>
		/// A tag that is not defined gives null or an empty array in this stub, unlike Unity, which
		/// throws.
		/// </summary>
		public static GameObject FindWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
		public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
		public static GameObject[] FindGameObjectsWithTag(string tag) =>
			Engine.s_GameObjects.Where(g => !g.m_Destroyed && g.m_Tag == tag && g.activeInHierarchy).ToArray();

		// ------------------------------------------------------------ messages
		public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Deliver(methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool any = false;
			foreach (var t in m_Transform.Walk()) any |= t.m_GameObject.activeInHierarchy && t.m_GameObject.Deliver(methodName, parameter);
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		internal bool Deliver(string methodName, object value)
		{
			bool any = false;
			foreach (var c in m_Components.ToArray())
			{
				if (!(c is MonoBehaviour) || c.m_Destroyed) continue;
				var m = FindReceiver(c.GetType(), methodName, value);
				if (m == null) continue;
				any = true;
				Engine.Call(c, m, value, true);
			}
			return any;
		}

		static MethodInfo FindReceiver(Type t, string name, object value)
		{
			const BindingFlags f = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var m in t.GetMethods(f))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					var ps = m.GetParameters();
					if (ps.Length == 0) return m;
					if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))) return m;
				}
			return null;
		}
	}

	public class Component : Object
	{
		[ThreadStatic] internal static GameObject s_Constructing;
		[NonSerialized] internal GameObject m_GameObject;
		[NonSerialized] internal int m_Seq;
		[NonSerialized] internal bool m_Awoken, m_EnabledCalled, m_Started, m_PendingStart, m_Dying;

		public Component() { m_GameObject = s_Constructing; }

		public GameObject gameObject => m_GameObject;
		public Transform transform => m_GameObject?.m_Transform;
		internal override string GetName() => m_GameObject?.name;
		internal override void SetName(string v) { if (m_GameObject != null) m_GameObject.name = v; }
		public string tag { get => m_GameObject.tag; set => m_GameObject.tag = value; }
		public bool CompareTag(string tag) => m_GameObject.CompareTag(tag);

		public T GetComponent<T>() => m_GameObject.GetComponent<T>();
		public Component GetComponent(Type type) => m_GameObject.GetComponent(type);
		public Component GetComponent(string type) => m_GameObject.GetComponent(type);
		public bool TryGetComponent<T>(out T component) => m_GameObject.TryGetComponent(out component);
		public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();
		public Component[] GetComponents(Type type) => m_GameObject.GetComponents(type);
		public void GetComponents<T>(List<T> results) => m_GameObject.GetComponents(results);
		public T GetComponentInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentInChildren<T>(includeInactive);
		public Component GetComponentInChildren(Type type, bool includeInactive = false) => m_GameObject.GetComponentInChildren(type, includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>() => m_GameObject.GetComponentsInChildren<T>(false);
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => m_GameObject.GetComponentsInChildren(type, includeInactive);
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) => m_GameObject.GetComponentsInChildren(includeInactive, results);
		public void GetComponentsInChildren<T>(List<T> results) => m_GameObject.GetComponentsInChildren(results);
		public T GetComponentInParent<T>() => m_GameObject.GetComponentInParent<T>();
		public T GetComponentInParent<T>(bool includeInactive) => m_GameObject.GetComponentInParent<T>(includeInactive);
		public Component GetComponentInParent(Type type) => m_GameObject.GetComponentInParent(type);
		public T[] GetComponentsInParent<T>(bool includeInactive = false) => m_GameObject.GetComponentsInParent<T>(includeInactive);

		public void SendMessage(string methodName) => m_GameObject.SendMessage(methodName);
		public void SendMessage(string methodName, object value) => m_GameObject.SendMessage(methodName, value);
		public void SendMessage(string methodName, SendMessageOptions options) => m_GameObject.SendMessage(methodName, options);
		public void SendMessage(string methodName, object value, SendMessageOptions options) => m_GameObject.SendMessage(methodName, value, options);
		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => m_GameObject.BroadcastMessage(methodName, parameter, options);

		internal virtual bool IsActiveEnabled() => m_GameObject != null && !m_GameObject.m_Destroyed && m_GameObject.activeInHierarchy;
		/// <summary>Engine hooks for built-in components (registries): added to / removed from a GameObject.</summary>
		internal virtual void OnEngineAdded() { }
		internal virtual void OnEngineRemoved() { }
	}

	public class Behaviour : Component
	{
		bool m_Enabled = true;
		public bool enabled
		{
			get => m_Enabled;
			set { if (m_Enabled == value) return; m_Enabled = value; Engine.SyncEnabled(this); }
		}
		public bool isActiveAndEnabled => m_Enabled && IsActiveEnabled();
		internal override bool IsActiveEnabled() => m_Enabled && base.IsActiveEnabled();
	}
}
