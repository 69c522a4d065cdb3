// Stand-in for UnityEngine (Unity engine): the Android Java bridge (AndroidJavaObject, AndroidJavaClass, AndroidJavaProxy).
// No Android device or JVM is here: the device records every call it is given (AndroidJavaObject.calls) and answers
// plainly: the type's default (null for strings), an inert AndroidJavaObject for object results and an empty array
// for array results, so the calling code runs on. A few answers are the device's own: the package name, the clock,
// the cache folder (Application.temporaryCachePath), a static string constant (its own name), the package's declared
// FileProvider (as the app's manifest declares one for sharing images), the launch intent's
// extras (LauncherActivity.intentExtras, given by the host) read through get/getBundle/keySet/toArray/toString,
// runOnUiThread, which runs the runnable at once, and UnitySendMessage, which sends the message to the GameObject of that name.
// No app is installed on this absent device: PackageManager.getLaunchIntentForPackage answers null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public delegate void AndroidJavaRunnable();

	public sealed class AndroidJavaException : Exception
	{
		public AndroidJavaException(string message, string javaStackTrace) : base(message) { this.javaStackTrace = javaStackTrace; }
		public string javaStackTrace { get; }
	}

	/// <summary>Non-Unity: one call the device was given (a construction has the method "new").</summary>
	public sealed class AndroidJavaCall
	{
		public AndroidJavaObject target;
		public string method;
		public object[] args;
		public override string ToString() => Name(target) + "." + method + "(" + string.Join(", ", args.Select(a => a is AndroidJavaObject o ? Name(o) : a)) + ")";

		// A constructed object by its class, an answered one by the call that answered it: getSystemService(alarm)
		static string Name(AndroidJavaObject o) => o.className ?? o.answeredBy.method + "(" + (o.answeredBy.args.Length > 0 ? o.answeredBy.args[0] as string : null) + ")";
	}

	public class AndroidJavaObject : IDisposable
	{
		// The Java class named at construction (null for objects answered by a call); nothing is created.
		public string className { get; }
		/// <summary>Non-Unity: the call that answered this object (null for one the code constructed).</summary>
		public AndroidJavaCall answeredBy { get; }
		/// <summary>Non-Unity: every call the device was given, in order; cleared by Engine.Reset.</summary>
		public static readonly List<AndroidJavaCall> calls = new List<AndroidJavaCall>();
		/// <summary>Non-Unity: the extras of the intent that launched the app (key to string or to a bundle of them), given
		/// by the host; the game clears them once read (intentExtras.set(null)).</summary>
		public static Dictionary<string, object> launchExtras;

		readonly object m_Value;    // the Java value an answered object stands for (a bundle, a key), if any

		static AndroidJavaObject() { Engine.Resetting += () => { calls.Clear(); launchExtras = null; }; }

		public AndroidJavaObject(string className, params object[] args) { this.className = className; Record(this, "new", args); }
		AndroidJavaObject(AndroidJavaCall call, object value) { answeredBy = call; m_Value = value; }

		public void Call(string methodName, params object[] args) => Answer<object>(methodName, args);
		public T Call<T>(string methodName, params object[] args) => Answer<T>(methodName, args);
		public void CallStatic(string methodName, params object[] args) => Answer<object>(methodName, args);
		public T CallStatic<T>(string methodName, params object[] args) => Answer<T>(methodName, args);
		public T Get<T>(string fieldName) => Answer<T>(fieldName, new object[0]);
		public void Set<T>(string fieldName, T val) => Record(this, fieldName, new object[] { val });
		public T GetStatic<T>(string fieldName) => Answer<T>(fieldName, new object[0]);
		public void SetStatic<T>(string fieldName, T val) => Record(this, fieldName, new object[] { val });
		public IntPtr GetRawObject() => IntPtr.Zero;
		public IntPtr GetRawClass() => IntPtr.Zero;
		public void Dispose() { }

		static AndroidJavaCall Record(AndroidJavaObject target, string method, object[] args)
		{
			AndroidJavaCall call = new AndroidJavaCall { target = target, method = method, args = args ?? new object[] { null } };
			calls.Add(call);
			return call;
		}

		T Answer<T>(string member, object[] args)
		{
			AndroidJavaCall call = Record(this, member, args);
			Type t = typeof(T);
			AndroidJavaObject javaKey = args.Length > 0 ? args[0] as AndroidJavaObject : null;
			object key = javaKey != null ? javaKey.m_Value : args.Length > 0 ? args[0] : null;
			IDictionary bundle = m_Value as IDictionary;
			if (bundle != null && args.Length == 0 && bundle.Contains(member)) return (T)bundle[member];
			switch (member)
			{
				case "runOnUiThread": ((AndroidJavaRunnable)key)(); return default(T);
				case "UnitySendMessage": GameObject.Find((string)key)?.SendMessage((string)args[1], args[2]); return default(T);
				case "getPackageName": return t == typeof(string) ? (T)(object)Application.identifier : (T)(object)new AndroidJavaObject(call, Application.identifier);
				case "currentTimeMillis": return (T)(object)DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
				case "getPath": return (T)(object)Application.temporaryCachePath;
				case "intentExtras": return launchExtras != null ? (T)(object)new AndroidJavaObject(call, launchExtras) : default(T);
				case "set": if (m_Value == launchExtras && key == null) launchExtras = null; return default(T);
				case "get": return args.Length == 0 ? (T)(object)new AndroidJavaObject(call, m_Value) : bundle != null ? (T)(object)new AndroidJavaObject(call, bundle[key]) : Inert<T>(call);
				case "getBundle": return bundle != null && bundle[key] is IDictionary ? (T)(object)new AndroidJavaObject(call, bundle[key]) : default(T);
				case "keySet": return bundle != null ? (T)(object)new AndroidJavaObject(call, bundle.Keys.Cast<object>().ToArray()) : Inert<T>(call);
				case "toArray": return m_Value is object[] items ? (T)(object)items.Select(i => new AndroidJavaObject(call, i)).ToArray() : Inert<T>(call);
				case "providers": return (T)(object)new[] { new AndroidJavaObject(call, new Dictionary<string, object> { ["name"] = "android.support.v4.content.FileProvider", ["authority"] = Application.identifier + ".fileprovider" }) };
				case "toString": return (T)(object)m_Value?.ToString();
				case "getLaunchIntentForPackage": return default(T);
			}
			if (t == typeof(string) && args.Length == 0 && member.ToUpperInvariant() == member) return (T)(object)member;
			return Inert<T>(call);
		}

		static T Inert<T>(AndroidJavaCall call)
		{
			Type t = typeof(T);
			if (t.IsArray) return (T)(object)Array.CreateInstance(t.GetElementType(), 0);
			if (t == typeof(AndroidJavaClass)) return (T)(object)new AndroidJavaClass(null);
			if (t == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(call, null);
			return default(T);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}

	public class AndroidJavaProxy
	{
		public readonly AndroidJavaClass javaInterface;

		public AndroidJavaProxy(string javaInterface) { this.javaInterface = new AndroidJavaClass(javaInterface); }

		// Java calls the interface's methods through here (the device: a dialog's button pressed); as in Unity, the proxy's
		// own method of that name is called by reflection.
		public virtual AndroidJavaObject Invoke(string methodName, object[] args)
		{
			GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(this, args);
			return null;
		}
	}
}
