// Stand-in for UnityEngine (Unity engine): UnityEngine.Object (identity, fake-null after Destroy,
// Instantiate that clones a hierarchy the way Unity serialises it, Destroy, Find*) and ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		static int s_NextID;
		[NonSerialized] int m_InstanceID;
		[NonSerialized] string m_Name = "";
		[NonSerialized] internal bool m_Destroyed;

		public string name { get => GetName(); set => SetName(value); }
		internal virtual string GetName() => m_Name;
		internal virtual void SetName(string v) => m_Name = v ?? "";
		public HideFlags hideFlags { get; set; }

		public int GetInstanceID() => m_InstanceID != 0 ? m_InstanceID : (m_InstanceID = --s_NextID);
		public override int GetHashCode() => GetInstanceID();
		public override bool Equals(object other) => other is Object o ? this == o : other == null && m_Destroyed;
		public override string ToString() => (object)this == null || m_Destroyed ? "null" : name + " (" + GetType().FullName + ")";

		public static implicit operator bool(Object o) => (object)o != null && !o.m_Destroyed;
		public static bool operator ==(Object a, Object b)
		{
			bool an = (object)a == null || a.m_Destroyed, bn = (object)b == null || b.m_Destroyed;
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);

		// ------------------------------------------------------------ Instantiate
		public static Object Instantiate(Object original) => Cloner.Clone(original, null, false, null);
		public static Object Instantiate(Object original, Transform parent) => Cloner.Clone(original, parent, false, null);
		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => Cloner.Clone(original, parent, instantiateInWorldSpace, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Clone(original, null, true, (position, rotation));
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Cloner.Clone(original, parent, true, (position, rotation));
		public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, false, null);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, false, null);
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Cloner.Clone(original, parent, worldPositionStays, null);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Cloner.Clone(original, null, true, (position, rotation));
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, true, (position, rotation));

		// ------------------------------------------------------------ Destroy
		/// <summary>Destroyed at the end of the frame (or after t seconds of scaled time).</summary>
		public static void Destroy(Object obj, float t = 0f) => Engine.Destroy(obj, t);
		/// <summary>
		/// The allowDestroyingAssets argument is ignored in this stub, which destroys whatever it
		/// is given, whereas Unity refuses to destroy an asset unless that argument is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false) => Engine.DestroyNow(obj);

		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? (target as Component)?.gameObject;
			if (go == null) return;
			if (go.transform.m_Parent != null) { Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects."); return; }
			go.m_Scene = SceneManager.DontDestroyOnLoadScene;
		}

		// ------------------------------------------------------------ Find
		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static Object FindObjectOfType(Type type) => Live(type).FirstOrDefault();
		public static T[] FindObjectsOfType<T>() where T : Object => Live(typeof(T)).Cast<T>().ToArray();
		public static Object[] FindObjectsOfType(Type type) => Live(type).ToArray();

		static IEnumerable<Object> Live(Type type)
		{
			foreach (var go in Engine.s_GameObjects.ToArray())
			{
				if (go.m_Destroyed || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) yield return go;
				foreach (var c in go.m_Components.ToArray())
					if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
			}
			foreach (var so in Engine.s_ScriptableObjects.ToArray())
				if (!so.m_Destroyed && type.IsInstanceOfType(so)) yield return so;
		}
	}

	[Flags]
	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

	public class ScriptableObject : Object
	{
		[NonSerialized] internal bool m_EnabledCalled;

		public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
		public static ScriptableObject CreateInstance(Type type)
		{
			var so = (ScriptableObject)Cloner.Blank(type);
			Engine.ScriptableCreated(so);
			return so;
		}
	}

	/// <summary>Instantiate: copies objects field by field as Unity's serialiser would, remapping references
	/// that point inside the copied hierarchy to their copies.</summary>
	internal static class Cloner
	{
		static readonly Assembly s_Stubs = typeof(Object).Assembly;

		internal static object Blank(Type t)
		{
			try { return Activator.CreateInstance(t, true); }
			catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
		}

		internal static Object Clone(Object original, Transform parent, bool worldSpace, (Vector3 pos, Quaternion rot)? pose)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			var srcGo = original as GameObject ?? (original as Component)?.gameObject;
			var map = new Dictionary<Object, Object>();
			if (srcGo == null)
			{
				var copy = (Object)Blank(original.GetType());
				map[original] = copy;
				CopyFields(original, copy, map, 0);
				copy.name = original.name + "(Clone)";
				if (copy is ScriptableObject so) Engine.ScriptableCreated(so);
				return copy;
			}
			GameObject clone;
			bool inBuild = Engine.Deferring;   // inside a scene build the copy wakes with the rest of the scene
			if (!inBuild) Engine.BeginDefer();
			try
			{
				clone = CloneTree(srcGo, map);
				foreach (var kv in map)
					if (kv.Key is Component) CopyFields(kv.Key, kv.Value, map, 0);
				clone.name = srcGo.name + "(Clone)";
				var st = srcGo.transform;
				var ct = clone.transform;
				if (parent != null) ct.SetParent(parent, false);
				if (pose.HasValue) { ct.position = pose.Value.pos; ct.rotation = pose.Value.rot; }
				else if (parent == null || worldSpace) { ct.position = st.position; ct.rotation = st.rotation; }
			}
			finally { if (!inBuild) Engine.EndDefer(false); }
			return map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
			go.m_ActiveSelf = src.m_ActiveSelf;
			go.layer = src.layer;
			go.tag = src.tag;
			map[src] = go;
			map[src.transform] = go.transform;
			foreach (var c in src.m_Components)
				if (!(c is Transform) && !c.m_Destroyed) map[c] = go.AddComponentRaw(c.GetType());
			foreach (var child in src.transform.m_Children)
			{
				var cc = CloneTree(child.gameObject, map);
				cc.transform.Attach(go.transform);
			}
			return go;
		}

		internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
		{
			for (var t = src.GetType(); t != null && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (Serialised(f)) f.SetValue(dst, Copy(f.GetValue(src), map, depth + 1, f.DeclaringType.Assembly == s_Stubs));
		}

		static bool Serialised(FieldInfo f)
		{
			if (f.IsNotSerialized || f.IsLiteral) return false;
			if (f.DeclaringType.Assembly == s_Stubs) return true;   // built-in components keep their whole state
			return !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && Serialisable(f.FieldType, 0);
		}

		/// <summary>Unity's rule for a field type that the serialiser writes.</summary>
		internal static bool Serialisable(Type t, int depth)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.Assembly == s_Stubs || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && depth == 0 && Serialisable(t.GetElementType(), 1);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return depth == 0 && Serialisable(t.GetGenericArguments()[0], 1);
			if (t.IsGenericType || t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t)) return false;
			return t.IsDefined(typeof(SerializableAttribute), false) && t.Namespace?.StartsWith("System") != true;
		}

		static object Copy(object v, Dictionary<Object, Object> map, int depth, bool stub)
		{
			switch (v)
			{
				// A null value stays null in the copy here, whereas Unity's serialiser gives a
				// null field of a serialisable class, array or List a new empty instance in the
				// copy.
				case null: return null;
				case Object o: return map.TryGetValue(o, out var m) ? m : o;
				case string _: return v;
				case Delegate d: return stub ? Rebind(d, map) : null;
			}
			var t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || (t.IsValueType && t.Assembly == s_Stubs)) return v;
			if (depth > 10) return t.IsValueType ? v : null;
			if (v is Array a)
			{
				var na = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) na.SetValue(Copy(a.GetValue(i), map, depth + 1, stub), i);
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var nl = (IList)Activator.CreateInstance(t);
				foreach (var e in (IList)v) nl.Add(Copy(e, map, depth + 1, stub));
				return nl;
			}
			if (t.Assembly != s_Stubs && !t.IsDefined(typeof(SerializableAttribute), false)) return stub ? v : null;
			if (t.Namespace?.StartsWith("System") == true) return v;
			var copy = t.IsValueType ? v : Blank(t);
			CopyFields(v, copy, map, depth);   // on a boxed struct this writes into the box
			return copy;
		}

		static Delegate Rebind(Delegate d, Dictionary<Object, Object> map)
		{
			Delegate result = null;
			foreach (var part in d.GetInvocationList())
			{
				var p = part;
				if (part.Target is Object o && map.TryGetValue(o, out var m))
					p = Delegate.CreateDelegate(part.GetType(), m, part.Method, false) ?? part;
				result = Delegate.Combine(result, p);
			}
			return result;
		}
	}
}
