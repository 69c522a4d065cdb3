// Stand-in for UnityEngine (Unity engine): Time, Screen, Application, PlayerPrefs (a JSON file under
// persistentDataPath), Debug (log hook: Application.logMessageReceived), JsonUtility (Newtonsoft.Json with
// Unity's field rules), SystemInfo, QualitySettings and their enums.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	public static class Time
	{
		static double s_Time, s_Unscaled, s_FixedTime;
		static float s_Delta, s_UnscaledDelta, s_TimeScale = 1f, s_FixedDelta = 0.02f;
		static int s_Frame;
		static bool s_InFixed;

		public static float time => (float)timeAsDouble;
		public static double timeAsDouble => s_InFixed ? s_FixedTime : s_Time;
		public static float deltaTime => s_InFixed ? s_FixedDelta : s_Delta;
		/// <summary>
		/// This equals deltaTime with no smoothing. Unity returns a value smoothed over recent
		/// frames.
		/// </summary>
		public static float smoothDeltaTime => deltaTime;
		public static float unscaledTime => (float)s_Unscaled;
		public static float unscaledDeltaTime => s_UnscaledDelta;
		public static float fixedTime => (float)s_FixedTime;
		public static float fixedUnscaledDeltaTime => s_TimeScale > 0 ? s_FixedDelta / s_TimeScale : s_FixedDelta;
		public static float fixedDeltaTime { get => s_FixedDelta; set => s_FixedDelta = Math.Max(0.0001f, value); }
		public static float maximumDeltaTime { get; set; } = 1f / 3f;
		public static float timeScale { get => s_TimeScale; set => s_TimeScale = Math.Max(0f, value); }
		/// <summary>Simulated: advances by the frame time, not by the wall clock.</summary>
		public static float realtimeSinceStartup => (float)s_Unscaled;
		public static double realtimeSinceStartupAsDouble => s_Unscaled;
		public static float timeSinceLevelLoad => (float)(s_Time - SceneManagement.SceneManager.s_LevelLoadTime);
		public static int frameCount => s_Frame;
		public static bool inFixedTimeStep => s_InFixed;

		internal static void BeginFrame(float real)
		{
			s_Frame++;
			s_UnscaledDelta = real;
			s_Unscaled += real;
			s_Delta = Math.Min(real, maximumDeltaTime) * s_TimeScale;
			s_Time += s_Delta;
		}
		internal static bool NextFixedStep()
		{
			if (s_FixedTime + s_FixedDelta > s_Time + 1e-7) return false;
			s_FixedTime += s_FixedDelta;
			s_InFixed = true;
			return true;
		}
		internal static void EndFixedStep() => s_InFixed = false;
		internal static void Reset()
		{
			s_Time = s_Unscaled = s_FixedTime = 0; s_Delta = s_UnscaledDelta = 0; s_Frame = 0; s_InFixed = false;
			s_TimeScale = 1f; s_FixedDelta = 0.02f; maximumDeltaTime = 1f / 3f;
		}
	}

	public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }

	public static class Screen
	{
		/// <summary>
		/// The size starts as a fixed portrait size and changes only through SetResolution. Unity
		/// reports the real screen or window size.
		/// </summary>
		static int s_Width = 1080, s_Height = 1920;
		public static int width => s_Width;
		public static int height => s_Height;
		/// <summary>
		/// This is a fixed value. Unity reports the display's actual dpi.
		/// </summary>
		public static float dpi => 440f;
		public static bool fullScreen { get; set; } = true;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
		public static int sleepTimeout { get; set; }
		public static Rect safeArea => new Rect(0, 0, s_Width, s_Height);
		public static Resolution currentResolution => new Resolution { width = s_Width, height = s_Height, refreshRate = 60 };
		public static Resolution[] resolutions => new[] { currentResolution };
		public static void SetResolution(int width, int height, bool fullscreen)
		{
			s_Width = Math.Max(1, width);
			s_Height = Math.Max(1, height);
			fullScreen = fullscreen;
		}
		/// <summary>
		/// The preferred refresh rate is ignored, and currentResolution keeps reporting 60.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate) => SetResolution(width, height, fullscreen);
		internal static void Reset() { s_Width = 1080; s_Height = 1920; orientation = ScreenOrientation.Portrait; fullScreen = true; }
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
		LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17, WSAPlayerX86 = 18, PS4 = 25, XboxOne = 27, tvOS = 31, Switch = 32
	}

	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
		Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
		Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
		Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = 18
	}

	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		/// <summary>Every Debug.Log* line (Unity's own hook; the host and tests read the log through it).</summary>
		public static event LogCallback logMessageReceived;
		public static event Action quitting;

		/// <summary>$CATSTACK_DATA, else a folder under the user's local application data.</summary>
		public static string persistentDataPath
		{
			get
			{
				var p = Environment.GetEnvironmentVariable("CATSTACK_DATA");
				if (string.IsNullOrEmpty(p))
					p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "ElneRex", "CatStack");
				Directory.CreateDirectory(p);
				return p;
			}
		}
		public static string temporaryCachePath => Path.Combine(Path.GetTempPath(), "CatStack");
		public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');
		public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");
		/// <summary>
		/// This is LinuxPlayer whatever operating system runs the host. Unity reports the platform
		/// it actually runs on.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
		public static bool isEditor => false;
		public static bool isPlaying => true;
		public static bool isMobilePlatform => false;
		public static bool isFocused { get; internal set; } = true;
		public static string identifier => "com.elnerex.catstack";
		public static string bundleIdentifier => identifier;
		public static string productName => "Cat Stack";
		public static string companyName => "ElneRex";
		public static string version => "1.0";
		public static string unityVersion => "2019.4.0f1";
		/// <summary>
		/// This is always English. Unity reads the language from the operating system.
		/// </summary>
		public static SystemLanguage systemLanguage => SystemLanguage.English;
		/// <summary>Settable here (not in Unity) so a host or test can take the device offline.</summary>
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static int targetFrameRate { get; set; } = -1;
		public static bool runInBackground { get; set; }

		/// <summary>
		/// This only writes a log line and opens nothing. Unity opens the URL with the system's
		/// handler.
		/// </summary>
		public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);
		public static void Quit()
		{
			quitting?.Invoke();
			Engine.Quit();
		}

		internal static void Log(string condition, string stack, LogType type)
		{
			var h = logMessageReceived;
			if (h != null) h(condition, stack, type);
			else if (type != LogType.Log) Console.Error.WriteLine(type + ": " + condition);
		}
		internal static void Reset() { internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; targetFrameRate = -1; quitting = null; Debug.isDebugBuild = false; }
	}

	public static class Debug
	{
		/// <summary>A development build: false unless the host starts one (set after Engine.Reset).</summary>
		public static bool isDebugBuild { get; set; }
		public static void Log(object message) => Write(LogType.Log, message);
		/// <summary>
		/// This overload ignores the context argument, as do the other overloads that take one.
		/// Unity uses it to highlight the object in the Editor.
		/// </summary>
		public static void Log(object message, Object context) => Write(LogType.Log, message);
		public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
		public static void LogFormat(Object context, string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
		public static void LogWarning(object message) => Write(LogType.Warning, message);
		public static void LogWarning(object message, Object context) => Write(LogType.Warning, message);
		public static void LogWarningFormat(string format, params object[] args) => Write(LogType.Warning, string.Format(format, args));
		public static void LogWarningFormat(Object context, string format, params object[] args) => Write(LogType.Warning, string.Format(format, args));
		public static void LogError(object message) => Write(LogType.Error, message);
		public static void LogError(object message, Object context) => Write(LogType.Error, message);
		public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args));
		public static void LogErrorFormat(Object context, string format, params object[] args) => Write(LogType.Error, string.Format(format, args));
		public static void LogException(Exception exception) => LogException(exception, null);
		public static void LogException(Exception exception, Object context) =>
			Application.Log(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);
		public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed"); }
		public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message); }
		/// <summary>
		/// DrawLine, DrawRay and Break have empty bodies, so nothing is drawn and nothing pauses.
		/// Unity draws the line in the Scene view, and Break pauses the Editor.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f, bool depthTest = true) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color = default, float duration = 0f, bool depthTest = true) { }
		public static void Break() { }

		static void Write(LogType type, object message) => Application.Log(message?.ToString() ?? "Null", "", type);
	}

	/// <summary>Kept in PlayerPrefs.json under Application.persistentDataPath; written at the end of each frame that changed it, on Save and on quit.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> s_Values;
		static string s_File;
		static bool s_Dirty;

		static Dictionary<string, object> Values
		{
			get
			{
				if (s_Values != null) return s_Values;
				s_Values = new Dictionary<string, object>();
				s_File = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
				if (File.Exists(s_File))
				{
					try
					{
						foreach (var p in JObject.Parse(File.ReadAllText(s_File)).Properties())
							s_Values[p.Name] = p.Value.Type == JTokenType.Integer ? (object)p.Value.Value<int>()
								: p.Value.Type == JTokenType.Float ? (object)p.Value.Value<float>() : p.Value.Value<string>();
					}
					catch (Exception e) { Debug.LogException(e); }
				}
				return s_Values;
			}
		}

		public static void SetInt(string key, int value) => Set(key, value);
		public static void SetFloat(string key, float value) => Set(key, value);
		public static void SetString(string key, string value) => Set(key, value ?? "");
		public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
		public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
		public static bool HasKey(string key) => Values.ContainsKey(key);
		public static void DeleteKey(string key) { if (Values.Remove(key)) s_Dirty = true; }
		public static void DeleteAll() { Values.Clear(); s_Dirty = true; }
		public static void Save() => Flush(true);

		static void Set(string key, object value) { Values[key] = value; s_Dirty = true; }

		internal static void Flush(bool force)
		{
			if (s_Values == null || (!s_Dirty && !force)) return;
			var o = new JObject();
			foreach (var kv in s_Values) o[kv.Key] = JToken.FromObject(kv.Value);
			File.WriteAllText(s_File, o.ToString(Formatting.Indented));
			s_Dirty = false;
		}
		internal static void Reset() { s_Values = null; s_Dirty = false; }
	}

	/// <summary>Unity's JsonUtility on Newtonsoft.Json: public and [SerializeField] fields only, no properties,
	/// no UnityEngine.Object references (except that FromJsonOverwrite leaves them as they are).</summary>
	public static class JsonUtility
	{
		sealed class UnityFields : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type t)
			{
				var list = new List<MemberInfo>();
				for (var b = t; b != null && b != typeof(object) && b != typeof(Object) && b != typeof(Component) && b != typeof(Behaviour) && b != typeof(MonoBehaviour) && b != typeof(ScriptableObject); b = b.BaseType)
					foreach (var f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (f.IsNotSerialized || f.IsLiteral || typeof(Object).IsAssignableFrom(f.FieldType)) continue;
						// Every field declared in the stub's own assembly is written, including
						// private and readonly ones. Unity's serializer skips readonly fields and
						// private fields without SerializeField.
						bool stub = f.DeclaringType.Assembly == typeof(Object).Assembly;
						if (stub || ((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsInitOnly && Cloner.Serialisable(f.FieldType, 0)))
							list.Add(f);
					}
				return list;
			}
			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization ms)
			{
				var p = base.CreateProperty(member, ms);
				p.Readable = p.Writable = true;
				return p;
			}
			protected override JsonObjectContract CreateObjectContract(Type t)
			{
				var c = base.CreateObjectContract(t);
				if (c.DefaultCreator == null && !t.IsAbstract) c.DefaultCreator = () => Cloner.Blank(t);
				return c;
			}
		}

		static readonly JsonSerializerSettings s_Settings = new JsonSerializerSettings
		{
			ContractResolver = new UnityFields(),
			ObjectCreationHandling = ObjectCreationHandling.Replace,
			ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
			MissingMemberHandling = MissingMemberHandling.Ignore,
			FloatFormatHandling = FloatFormatHandling.DefaultValue,
		};

		public static string ToJson(object obj) => ToJson(obj, false);
		public static string ToJson(object obj, bool prettyPrint) =>
			obj == null ? "" : JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, s_Settings);
		public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
		public static object FromJson(string json, Type type)
		{
			if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
			return string.IsNullOrEmpty(json) ? null : JsonConvert.DeserializeObject(json, type, s_Settings);
		}
		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			if (string.IsNullOrEmpty(json) || objectToOverwrite == null) return;
			JsonConvert.PopulateObject(json, objectToOverwrite, s_Settings);
		}
	}

	public static class SystemInfo
	{
		public static string operatingSystem => RuntimeInformation.OSDescription;
		public static string deviceModel => "PC";
		public static string deviceName => Environment.MachineName;
		/// <summary>
		/// This is a fixed string that is the same on every machine. Unity returns an identifier
		/// unique to the device.
		/// </summary>
		public static string deviceUniqueIdentifier => "catstack-host-device";
		/// <summary>
		/// This is a fixed 4096, not the machine's memory as Unity reports it.
		/// </summary>
		public static int systemMemorySize => 4096;
		public static int processorCount => Environment.ProcessorCount;
		public static bool supportsVibration => false;
	}

	public static class QualitySettings
	{
		static int s_Level = 5;
		public static string[] names { get; } = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
		public static int GetQualityLevel() => s_Level;
		/// <summary>
		/// Only the clamped index is stored. applyExpensiveChanges is ignored, and vSyncCount and
		/// antiAliasing keep their values, whereas Unity applies the chosen level's settings.
		/// </summary>
		public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) => s_Level = Math.Max(0, Math.Min(index, names.Length - 1));
		public static int vSyncCount { get; set; }
		public static int antiAliasing { get; set; }
		internal static void Reset() => s_Level = 5;
	}
}
