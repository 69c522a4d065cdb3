// Stand-in for the AppsFlyer Unity plugin (global class AppsFlyer): sends nothing. While tracking is on (after init,
// and not stopped), each rich event is kept in AppsFlyer.SentEvents (readable by tests).
using System.Collections.Generic;
using UnityEngine;

public class AppsFlyer : MonoBehaviour
{
	public static string DevKey { get; private set; }
	public static string AppId { get; private set; }
	public static bool Initialized { get; private set; }
	public static bool TrackingStopped { get; private set; }
	public static readonly List<KeyValuePair<string, Dictionary<string, string>>> SentEvents = new List<KeyValuePair<string, Dictionary<string, string>>>();

	// A fresh start of the app (Engine.Reset) forgets the SDK's state
	static AppsFlyer() { Engine.Resetting += () => { Initialized = false; TrackingStopped = false; SentEvents.Clear(); }; }

	public static void setAppsFlyerKey(string key) { DevKey = key; }
	public static void setAppID(string appId) { AppId = appId; }
	public static void init(string key, string callbackObject) { DevKey = key; Initialized = true; }
	public static void stopTracking(bool isTrackingStopped) { TrackingStopped = isTrackingStopped; }

	public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
	{
		if (Initialized && !TrackingStopped) SentEvents.Add(new KeyValuePair<string, Dictionary<string, string>>(eventName, eventValues));
	}
}
