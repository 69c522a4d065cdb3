// Stand-in for UnityEngine.Events (Unity engine): UnityAction delegates and UnityEvent with runtime listeners and
// persistent calls (the calls a scene or prefab file wires in the Inspector: target object + method name + argument),
// invoked persistent-first as Unity does; Instantiate copies persistent calls (pointed at the clone), not runtime listeners.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
	public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

	public enum PersistentListenerMode { EventDefined, Void, Object, Int, Float, String, Bool }

	[Serializable]
	public class ArgumentCache
	{
		public Object m_ObjectArgument;
		public int m_IntArgument;
		public float m_FloatArgument;
		public string m_StringArgument;
		public bool m_BoolArgument;
	}

	[Serializable]
	public class PersistentCall
	{
		public Object m_Target;
		public string m_MethodName;
		public PersistentListenerMode m_Mode;
		public ArgumentCache m_Arguments = new ArgumentCache();

		internal void Invoke(Type[] eventTypes, object[] eventArgs)
		{
			if (m_Target == null || string.IsNullOrEmpty(m_MethodName))
				return;
			Type[] types; object[] args;
			switch (m_Mode)
			{
				case PersistentListenerMode.EventDefined: types = eventTypes; args = eventArgs; break;
				case PersistentListenerMode.Void: types = Type.EmptyTypes; args = new object[0]; break;
				case PersistentListenerMode.Object:
					args = new object[] { m_Arguments.m_ObjectArgument == null ? null : m_Arguments.m_ObjectArgument };
					types = null; break;
				case PersistentListenerMode.Int: types = new[] { typeof(int) }; args = new object[] { m_Arguments.m_IntArgument }; break;
				case PersistentListenerMode.Float: types = new[] { typeof(float) }; args = new object[] { m_Arguments.m_FloatArgument }; break;
				case PersistentListenerMode.String: types = new[] { typeof(string) }; args = new object[] { m_Arguments.m_StringArgument }; break;
				default: types = new[] { typeof(bool) }; args = new object[] { m_Arguments.m_BoolArgument }; break;
			}
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			MethodInfo method = null;
			for (Type t = m_Target.GetType(); t != null && method == null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(flags | BindingFlags.DeclaredOnly))
				{
					if (m.Name != m_MethodName) continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length != args.Length) continue;
					bool ok = true;
					for (int i = 0; i < ps.Length && ok; i++)
						ok = types != null ? ps[i].ParameterType == types[i] : args[i] == null || ps[i].ParameterType.IsInstanceOfType(args[i]);
					if (ok) { method = m; break; }
				}
			}
			if (method == null)
			{
				Debug.LogError("UnityEvent: method " + m_MethodName + " not found on " + m_Target.GetType().Name);
				return;
			}
			// The call goes through reflection, so an exception from the target arrives wrapped in
			// TargetInvocationException, while in Unity it comes through unwrapped.
			method.Invoke(m_Target, args);
		}
	}

	[Serializable]
	public abstract class UnityEventBase
	{
		public List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

		[NonSerialized]
		List<Delegate> m_Runtime;

		public int GetPersistentEventCount() { return m_PersistentCalls.Count; }
		public Object GetPersistentTarget(int index) { return m_PersistentCalls[index].m_Target; }
		public string GetPersistentMethodName(int index) { return m_PersistentCalls[index].m_MethodName; }

		protected void AddDelegate(Delegate d) { (m_Runtime ??= new List<Delegate>()).Add(d); }
		/// <summary>
		/// List.Remove drops only the first match, so a listener added twice stays once; Unity's
		/// RemoveListener removes every matching call.
		/// </summary>
		protected void RemoveDelegate(Delegate d) { m_Runtime?.Remove(d); }
		public void RemoveAllListeners() { m_Runtime?.Clear(); }

		// Persistent calls first, then runtime listeners (a copy, so listeners may change the list while it runs).
		protected void InvokeAll(Type[] types, object[] args, Action<Delegate> call)
		{
			for (int i = 0; i < m_PersistentCalls.Count; i++)
				m_PersistentCalls[i].Invoke(types, args);
			if (m_Runtime == null)
				return;
			foreach (Delegate d in m_Runtime.ToArray())
				call(d);
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { AddDelegate(call); }
		public void RemoveListener(UnityAction call) { RemoveDelegate(call); }
		public void Invoke() { InvokeAll(Type.EmptyTypes, new object[0], d => ((UnityAction)d)()); }
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { AddDelegate(call); }
		public void RemoveListener(UnityAction<T0> call) { RemoveDelegate(call); }
		public void Invoke(T0 arg0) { InvokeAll(new[] { typeof(T0) }, new object[] { arg0 }, d => ((UnityAction<T0>)d)(arg0)); }
	}

	[Serializable]
	public class UnityEvent<T0, T1> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1> call) { AddDelegate(call); }
		public void RemoveListener(UnityAction<T0, T1> call) { RemoveDelegate(call); }
		public void Invoke(T0 arg0, T1 arg1) { InvokeAll(new[] { typeof(T0), typeof(T1) }, new object[] { arg0, arg1 }, d => ((UnityAction<T0, T1>)d)(arg0, arg1)); }
	}
}
