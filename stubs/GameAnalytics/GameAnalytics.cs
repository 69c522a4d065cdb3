// Stand-in for the GameAnalytics Unity SDK (GameAnalyticsSDK): sends nothing. Once Initialize has been called, each
// event is kept in GameAnalytics.SentEvents (readable by tests) with its GameAnalytics category and event id.
using System.Collections.Generic;
using UnityEngine;

namespace GameAnalyticsSDK
{
	public enum GAResourceFlowType { Undefined = 0, Source = 1, Sink = 2 }
	public enum GAProgressionStatus { Undefined = 0, Start = 1, Complete = 2, Fail = 3 }

	public class GAEvent
	{
		public string Category;		// "business", "design", "progression" or "resource"
		public string EventId;		// as GameAnalytics joins it, e.g. "Source:XP:Play:Results", "Complete:Level3"
		public float Value;			// amount, score or design value
		public IDictionary<string, object> Fields;
		public override string ToString() { return Category + " " + EventId + " " + Value; }
	}

	public class GameAnalytics : MonoBehaviour
	{
		public class Settings
		{
			public bool SubmitErrors = true, SubmitFpsAverage = true, SubmitFpsCritical = true;
		}

		public static Settings SettingsGA = new Settings();
		public static bool Initialized { get; private set; }
		public static readonly List<GAEvent> SentEvents = new List<GAEvent>();

		/// <summary>
		/// Only raises the flag that lets events be recorded; the real Initialize also reads the
		/// game keys from its settings and starts a session.
		/// </summary>
		public static void Initialize() { Initialized = true; }

		// A fresh start of the app (Engine.Reset) forgets the SDK's state
		static GameAnalytics() { Engine.Resetting += () => { Initialized = false; SentEvents.Clear(); SettingsGA = new Settings(); }; }

		static void Send(string category, string eventId, float value, IDictionary<string, object> fields)
		{
			// Events sent before Initialize are dropped without a warning, and none are validated,
			// so an event that the real SDK would reject for a bad id or value is still recorded.
			if (Initialized) SentEvents.Add(new GAEvent { Category = category, EventId = eventId, Value = value, Fields = fields });
		}

		static string Join(params string[] parts) { return string.Join(":", System.Array.FindAll(parts, p => !string.IsNullOrEmpty(p))); }

		public static void NewBusinessEvent(string currency, int amount, string itemType, string itemId, string cartType, IDictionary<string, object> fields = null)
		{
			Send("business", Join(currency, itemType, itemId, cartType), amount, fields);
		}

		public static void NewDesignEvent(string eventName, IDictionary<string, object> fields = null) { Send("design", eventName, 0f, fields); }
		public static void NewDesignEvent(string eventName, float eventValue, IDictionary<string, object> fields = null) { Send("design", eventName, eventValue, fields); }

		public static void NewProgressionEvent(GAProgressionStatus status, string progression01, IDictionary<string, object> fields = null)
		{ Send("progression", Join(status.ToString(), progression01), 0f, fields); }
		public static void NewProgressionEvent(GAProgressionStatus status, string progression01, string progression02, IDictionary<string, object> fields = null)
		{ Send("progression", Join(status.ToString(), progression01, progression02), 0f, fields); }
		public static void NewProgressionEvent(GAProgressionStatus status, string progression01, string progression02, string progression03, IDictionary<string, object> fields = null)
		{ Send("progression", Join(status.ToString(), progression01, progression02, progression03), 0f, fields); }
		public static void NewProgressionEvent(GAProgressionStatus status, string progression01, int score, IDictionary<string, object> fields = null)
		{ Send("progression", Join(status.ToString(), progression01), score, fields); }
		public static void NewProgressionEvent(GAProgressionStatus status, string progression01, string progression02, int score, IDictionary<string, object> fields = null)
		{ Send("progression", Join(status.ToString(), progression01, progression02), score, fields); }
		public static void NewProgressionEvent(GAProgressionStatus status, string progression01, string progression02, string progression03, int score, IDictionary<string, object> fields = null)
		{ Send("progression", Join(status.ToString(), progression01, progression02, progression03), score, fields); }

		public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId, IDictionary<string, object> fields = null)
		{
			Send("resource", Join(flowType.ToString(), currency, itemType, itemId), amount, fields);
		}
	}
}
