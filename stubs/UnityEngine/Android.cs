// Stand-in for UnityEngine (Unity engine): the Android Java bridge (AndroidJavaObject, AndroidJavaClass, AndroidJavaProxy).
// No Android device or JVM is here: calls do nothing and answer the type's default (null for strings), an inert
// AndroidJavaObject for object results and an empty array for array results, so the calling code runs on.
// No app is installed on this absent device: PackageManager.getLaunchIntentForPackage answers null.
using System;

namespace UnityEngine
{
	public delegate void AndroidJavaRunnable();

	public sealed class AndroidJavaException : Exception
	{
		public AndroidJavaException(string message, string javaStackTrace) : base(message) { this.javaStackTrace = javaStackTrace; }
		public string javaStackTrace { get; }
	}

	public class AndroidJavaObject : IDisposable
	{
		// The Java class named at construction (null for objects answered by a call); nothing is created.
		public string className { get; }

		public AndroidJavaObject(string className, params object[] args) { this.className = className; }

		public void Call(string methodName, params object[] args) { }
		public T Call<T>(string methodName, params object[] args) => methodName == "getLaunchIntentForPackage" ? default(T) : Answer<T>();
		public void CallStatic(string methodName, params object[] args) { }
		public T CallStatic<T>(string methodName, params object[] args) => Answer<T>();
		public T Get<T>(string fieldName) => Answer<T>();
		public void Set<T>(string fieldName, T val) { }
		public T GetStatic<T>(string fieldName) => Answer<T>();
		public void SetStatic<T>(string fieldName, T val) { }
		public IntPtr GetRawObject() => IntPtr.Zero;
		public IntPtr GetRawClass() => IntPtr.Zero;
		public void Dispose() { }

		static T Answer<T>()
		{
			Type t = typeof(T);
			if (t.IsArray) return (T)(object)Array.CreateInstance(t.GetElementType(), 0);
			if (t == typeof(AndroidJavaClass)) return (T)(object)new AndroidJavaClass(null);
			if (t == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(null);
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

		// Java would call the interface's methods through here; with no JVM nothing calls it.
		public virtual AndroidJavaObject Invoke(string methodName, object[] args) => null;
	}
}
