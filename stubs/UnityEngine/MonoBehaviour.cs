// Stand-in for UnityEngine (Unity engine): MonoBehaviour (coroutines, Invoke), the yield instructions
// and the scheduler that resumes coroutines at the points of the frame where Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// StartCoroutine runs a routine at once up to its first yield, records what it waits for and
	/// adds it to a shared static list. Resume(phase) later advances each entry whose wait has
	/// ended in that phase, and Finish removes entries that end, throw or are stopped. Invoke and
	/// InvokeRepeating add timed entries to a second static list. RunInvokes finds each due method
	/// by name through Messages.Find and calls it through Engine.Call.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) => Coroutines.Start(this, routine, null);
		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var m = Messages.Find(GetType(), methodName, value?.GetType());
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return Coroutines.Start(this, (IEnumerator)Engine.Call(this, m, value, true), methodName);
		}
		public void StopCoroutine(IEnumerator routine) => Coroutines.Stop(this, c => c.m_Root == routine);
		public void StopCoroutine(Coroutine routine) => Coroutines.Stop(this, c => c == routine);
		public void StopCoroutine(string methodName) => Coroutines.Stop(this, c => c.m_Method == methodName);
		public void StopAllCoroutines() => Coroutines.StopAll(this);

		public void Invoke(string methodName, float time) => Coroutines.AddInvoke(this, methodName, time, -1f);
		public void InvokeRepeating(string methodName, float time, float repeatRate) => Coroutines.AddInvoke(this, methodName, time, repeatRate);
		public void CancelInvoke() => Coroutines.CancelInvokes(this, null);
		public void CancelInvoke(string methodName) => Coroutines.CancelInvokes(this, methodName);
		public bool IsInvoking() => Coroutines.IsInvoking(this, null);
		public bool IsInvoking(string methodName) => Coroutines.IsInvoking(this, methodName);

		public static void print(object message) => Debug.Log(message);
		public bool useGUILayout { get; set; } = true;
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Root;
		internal string m_Method;
		internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal Coroutines.Kind m_Kind;
		internal object m_Wait;
		internal double m_Until;
		internal int m_Frame;
		internal bool m_Done;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	/// <summary>Resumed each frame after Update while keepWaiting is true (it is an IEnumerator, as in Unity).</summary>
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public virtual void Reset() { }
	}

	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		double m_Until = -1;
		public float waitTime { get; set; }
		public WaitForSecondsRealtime(float time) { waitTime = time; }
		public override bool keepWaiting
		{
			get
			{
				if (m_Until < 0) m_Until = Time.realtimeSinceStartupAsDouble + waitTime;
				if (Time.realtimeSinceStartupAsDouble < m_Until) return true;
				m_Until = -1;
				return false;
			}
		}
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> m_Predicate;
		public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
		public override bool keepWaiting => !m_Predicate();
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> m_Predicate;
		public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
		public override bool keepWaiting => m_Predicate();
	}

	/// <summary>The scheduler behind StartCoroutine and Invoke.</summary>
	internal static class Coroutines
	{
		internal enum Kind { Frame, Seconds, EndOfFrame, Fixed, Routine, Async }

		sealed class Invocation
		{
			public MonoBehaviour Target;
			public string Method;
			public double At;
			public float Rate;
		}

		static readonly List<Coroutine> s_Running = new List<Coroutine>();
		static readonly List<Invocation> s_Invokes = new List<Invocation>();

		internal static void Reset() { s_Running.Clear(); s_Invokes.Clear(); }

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string method)
		{
			if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { m_Owner = owner, m_Root = routine, m_Method = method };
			co.m_Stack.Push(routine);
			s_Running.Add(co);
			Advance(co);
			return co;
		}

		/// <summary>Runs the coroutine until its next yield and records what it waits for.</summary>
		static void Advance(Coroutine co)
		{
			while (!co.m_Done)
			{
				var top = co.m_Stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e)
				{
					Debug.LogException(e, co.m_Owner);
					Finish(co);
					return;
				}
				if (co.m_Done) return;
				if (!more)
				{
					co.m_Stack.Pop();
					if (co.m_Stack.Count == 0) { Finish(co); return; }
					continue;
				}
				co.m_Frame = Time.frameCount;
				co.m_Wait = top.Current;
				switch (top.Current)
				{
					case null: co.m_Kind = Kind.Frame; return;
					case WaitForSeconds w: co.m_Kind = Kind.Seconds; co.m_Until = Time.timeAsDouble + w.m_Seconds; return;
					case WaitForEndOfFrame _: co.m_Kind = Kind.EndOfFrame; return;
					case WaitForFixedUpdate _: co.m_Kind = Kind.Fixed; return;
					case Coroutine _: co.m_Kind = Kind.Routine; return;
					case AsyncOperation _: co.m_Kind = Kind.Async; return;
					case IEnumerator nested: co.m_Stack.Push(nested); continue;
					default: co.m_Kind = Kind.Frame; return;
				}
			}
		}

		static void Finish(Coroutine co)
		{
			co.m_Done = true;
			s_Running.Remove(co);
		}

		/// <summary>Resumes every coroutine whose wait of this kind is over (Frame covers null, seconds, routines, async).</summary>
		internal static void Resume(Kind phase)
		{
			foreach (var co in s_Running.ToArray())
			{
				if (co.m_Done) continue;
				// Here only destruction ends a coroutine that is already running. Unity also stops
				// a MonoBehaviour's coroutines when its GameObject is deactivated, and this stub
				// never checks that after Start.
				if (co.m_Owner.m_Destroyed) { Finish(co); continue; }
				bool ready;
				switch (co.m_Kind)
				{
					case Kind.Frame: ready = phase == Kind.Frame && Time.frameCount > co.m_Frame; break;
					case Kind.Seconds: ready = phase == Kind.Frame && Time.frameCount > co.m_Frame && Time.timeAsDouble >= co.m_Until - 1e-9; break;
					case Kind.Routine: ready = phase == Kind.Frame && ((Coroutine)co.m_Wait).m_Done; break;
					case Kind.Async: ready = phase == Kind.Frame && ((AsyncOperation)co.m_Wait).isDone; break;
					default: ready = phase == co.m_Kind; break;
				}
				if (ready) Advance(co);
			}
		}

		internal static void Stop(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (var co in s_Running.ToArray())
				if (co.m_Owner == (object)owner && which(co)) Finish(co);
		}
		internal static void StopAll(MonoBehaviour owner) => Stop(owner, c => true);

		// ------------------------------------------------------------ Invoke
		internal static void AddInvoke(MonoBehaviour target, string method, float time, float rate)
		{
			s_Invokes.Add(new Invocation { Target = target, Method = method, At = Time.timeAsDouble + time, Rate = rate });
		}
		internal static void CancelInvokes(MonoBehaviour target, string method) =>
			s_Invokes.RemoveAll(i => i.Target == (object)target && (method == null || i.Method == method));
		internal static bool IsInvoking(MonoBehaviour target, string method) =>
			s_Invokes.Any(i => i.Target == (object)target && (method == null || i.Method == method));

		internal static void RunInvokes()
		{
			foreach (var inv in s_Invokes.ToArray())
			{
				if (!s_Invokes.Contains(inv)) continue;
				if (inv.Target.m_Destroyed) { s_Invokes.Remove(inv); continue; }
				if (Time.timeAsDouble < inv.At - 1e-9) continue;
				if (inv.Rate > 0f) inv.At += inv.Rate; else s_Invokes.Remove(inv);
				var m = Messages.Find(inv.Target.GetType(), inv.Method);
				if (m == null || m.GetParameters().Length != 0)
				{
					Debug.LogError("Trying to Invoke method: " + inv.Target.GetType().Name + "." + inv.Method + " couldn't be called.");
					continue;
				}
				Engine.Call(inv.Target, m);
			}
		}
	}
}
