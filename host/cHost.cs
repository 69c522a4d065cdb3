/*
 * Drives the game from text commands on standard input. Boot resets the engine and the native
 * social registry, applies its options, hooks the log and loads "Loading"; Main then hands each
 * input line to Execute until input ends or the game quits. Execute turns a command into simulated
 * touches, clicks, slider values, alert presses or simulated time, steps the engine, then Report
 * prints what changed. m_ShownPages, m_Logs and m_nDeviceCalls carry state from one report to the
 * next, so Boot clears them on each start.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The start: Unity's part. Registers the scenes, loads "Loading", runs the player loop on simulated
// time and takes typed commands; after each one it prints the pages shown or hidden and the log lines.
public static class cHost
{
	/// <summary>
	/// Filled by OnLog between reports; Report prints and then clears it, so each line is printed
	/// once.
	/// </summary>
	private static readonly List<string> m_Logs = new List<string>();
	/// <summary>
	/// The pages active at the last report; Report compares against it, so only changes are
	/// printed. Report replaces the set rather than editing it.
	/// </summary>
	private static HashSet<string> m_ShownPages = new HashSet<string>();
	/// <summary>
	/// Set by hold and read by release, so a release ends the touch where the last hold began (at
	/// zero if there was no hold).
	/// </summary>
	private static Vector2 m_HoldPosition;
	/// <summary>
	/// Index of the first call in AndroidJavaObject.calls not yet printed; ReportDevice moves it
	/// forward, so each recorded call is printed once.
	/// </summary>
	private static int m_nDeviceCalls;

	// Options: --development starts a development build; --launch-extra KEY=VALUE launches the app from a notification with that extra
	public static void Boot(params string[] options)
	{
		// Reset comes first, so the options and registrations below apply to the fresh engine
		// state.
		Engine.Reset();
		// As a fresh start of the app (Unity starts with fresh static state): the native social registry forgets the last start's agent
		Type registry = typeof(ElneRex.ZendeNor.cNativeSocial);
		// Both registry fields are private statics, so they are set through reflection; the
		// agent's type is looked up by name in the registry's own assembly.
		registry.GetField("g_Agent", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, Activator.CreateInstance(registry.Assembly.GetType("ElneRex.ZendeNor.NoNativeSocialAgent")));
		registry.GetField("g_WaitingList", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new List<Action>());
		for (int i = 0; i < options.Length; i++)
		{
			if (options[i] == "--development")
			{
				Debug.isDebugBuild = true;
			}
			else if (options[i] == "--launch-extra")
			{
				// The option takes the next argument, which is split at its first '=' only:
				// "id=a=b" gives the key "id" and the value "a=b".
				string[] extra = options[++i].Split('=', 2);
				AndroidJavaObject.launchExtras = new Dictionary<string, object> { ["USERINFO_EXTRA"] = new Dictionary<string, object> { [extra[0]] = extra[1] } };
			}
		}
		m_nDeviceCalls = 0;
		// Removing before adding leaves exactly one subscription when Boot runs again, so each log
		// line is captured once.
		Application.logMessageReceived -= OnLog;
		Application.logMessageReceived += OnLog;
		m_Logs.Clear();
		m_ShownPages.Clear();
		cScenes.Register();
		SceneManager.LoadScene("Loading");
	}

	public static void Main(string[] args)
	{
		// Sets an invariant culture so that culture-dependent formatting of numbers in the game
		// and in the output does not change with the machine's locale.
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Boot(args);
		// Prints the first report, with the pages and logs from boot, before any command is read.
		Execute("wait 0", Console.Out);

		string sLine;
		while ((sLine = Console.ReadLine()) != null)
		{
			// Echoes the command so each report in the transcript follows the command that caused
			// it.
			Console.WriteLine("> " + sLine);
			if (!Execute(sLine, Console.Out))
			{
				break;
			}
		}
		// Skips Quit when the quit command or the game itself has already ended the run.
		if (!Engine.HasQuit)
		{
			Engine.Quit();
		}
	}

	// Runs one command; false once the game has quit
	public static bool Execute(string sCommand, TextWriter output)
	{
		// A null separator splits on any whitespace and RemoveEmptyEntries drops repeated spaces,
		// so a blank line gives no words and is ignored.
		string[] words = sCommand.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
		{
			return true;
		}

		// What follows the command's word (a name or text that may hold spaces)
		string sRest = sCommand.Substring(sCommand.IndexOf(words[0]) + words[0].Length).Trim();
		switch (words[0])
		{
			case "tap":
				// With no coordinates the tap lands at the screen's centre; on a 1080×1920 screen
				// that is (540, 960).
				Vector2 tap = words.Length >= 3 ? Point(words[1], words[2]) : new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
				Input.SimulateTouch(tap, TouchPhase.Began);
				Input.SimulateTouch(tap, TouchPhase.Ended);
				RunTouches();
				break;
			case "hold":
				m_HoldPosition = Point(words[1], words[2]);
				Input.SimulateTouch(m_HoldPosition, TouchPhase.Began);
				RunTouches();
				break;
			case "release":
				Input.SimulateTouch(m_HoldPosition, TouchPhase.Ended);
				RunTouches();
				break;
			case "swipe":
				Vector2 from = Point(words[1], words[2]);
				Vector2 to = Point(words[3], words[4]);
				Input.SimulateTouch(from, TouchPhase.Began);
				// Sends four Moved samples at quarters of the way; from (0,0) to (400,0) these are
				// at x = 100, 200, 300 and 400.
				for (int i = 1; i <= 4; i++)
				{
					Input.SimulateTouch(Vector2.Lerp(from, to, i / 4.0f), TouchPhase.Moved);
				}
				Input.SimulateTouch(to, TouchPhase.Ended);
				RunTouches();
				break;
			case "click":
				Click(sRest, output);
				// Steps one frame so the click's effects run before the report.
				Engine.Step();
				break;
			case "slide":
				GameObject.Find(words[1]).GetComponent<Slider>().value = float.Parse(words[2], CultureInfo.InvariantCulture);
				Engine.Step();
				break;
			case "background":
				// Background and foreground do not step the engine; the report still follows.
				Engine.Pause(true);
				break;
			case "foreground":
				Engine.Pause(false);
				break;
			case "alert":
				PressAlertButton(sRest, output);
				Engine.Step();
				break;
			case "gui":
				GUI.Press(sRest);
				Engine.Step();
				break;
			case "wait":
				// The number is seconds of simulated time.
				Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
				break;
			case "screen":
				PrintScreen(output);
				break;
			case "quit":
				Engine.Quit();
				Report(output);
				return false;
			default:
				output.WriteLine("unknown command: " + words[0]);
				// Returns without a report, so pending logs and page changes are printed after the
				// next command.
				return true;
		}

		Report(output);
		// Other commands can also end the game, such as a button whose action quits.
		return !Engine.HasQuit;
	}

	public static List<string> GetActivePages()
	{
		// Only pages active in the hierarchy are counted, sorted by name so the output keeps the
		// same order.
		return UnityEngine.Object.FindObjectsOfType<cPage>().Where(p => p.gameObject.activeInHierarchy)
			.Select(p => p.m_Page.ToString()).OrderBy(s => s).ToList();
	}

	public static List<string> GetVisibleTexts()
	{
		List<string> texts = new List<string>();
		foreach (TMPro.TMP_Text text in UnityEngine.Object.FindObjectsOfType<TMPro.TMP_Text>())
		{
			if (text.isActiveAndEnabled && !string.IsNullOrEmpty(text.text))
			{
				texts.Add(text.name + ": " + text.text);
			}
		}
		return texts;
	}

	private static Vector2 Point(string x, string y)
	{
		return new Vector2(float.Parse(x, CultureInfo.InvariantCulture), float.Parse(y, CultureInfo.InvariantCulture));
	}

	private static void RunTouches()
	{
		// Steps at least once and keeps stepping while touches are pending, then steps once more
		// so the game reacts to the last touch before the report.
		do
		{
			Engine.Step();
		}
		while (Input.HasPendingTouches);
		Engine.Step();
	}

	private static void Click(string sName, TextWriter output)
	{
		GameObject target = GameObject.Find(sName);
		Button button = target != null ? target.GetComponent<Button>() : null;
		// A missing object, a missing Button and an inactive button all give this same message.
		if (button == null || !button.gameObject.activeInHierarchy)
		{
			output.WriteLine("no active button: " + sName);
			return;
		}
		if (!button.IsInteractable())
		{
			output.WriteLine("button not interactable: " + sName);
			return;
		}
		// Calls the listeners directly, without pointer events; the checks above limit this to
		// active, interactable buttons.
		button.onClick.Invoke();
	}

	private static void Report(TextWriter output)
	{
		HashSet<string> pages = new HashSet<string>(GetActivePages());
		foreach (string page in pages.Except(m_ShownPages).OrderBy(s => s))
		{
			output.WriteLine("shown: " + page);
		}
		foreach (string page in m_ShownPages.Except(pages).OrderBy(s => s))
		{
			output.WriteLine("hidden: " + page);
		}
		// The new set becomes the baseline for the next report.
		m_ShownPages = pages;

		foreach (string log in m_Logs)
		{
			output.WriteLine(log);
		}
		m_Logs.Clear();
		ReportDevice(output);
	}

	// What the device was asked since the last command: alarms set (with their notification's extras), notifications
	// cancelled, alerts shown, activities started (a share: the chooser's intent with its extras)
	private static void ReportDevice(TextWriter output)
	{
		for (; m_nDeviceCalls < AndroidJavaObject.calls.Count; m_nDeviceCalls++)
		{
			AndroidJavaCall call = AndroidJavaObject.calls[m_nDeviceCalls];
			if (call.method == "set" && call.args.Length == 3)
			{
				// args[1] is the trigger time in epoch milliseconds; adding 500 before the integer
				// division rounds to the nearest second: 59,600 ms gives (59,600 + 500) / 1000 =
				// 60.
				long nSeconds = ((long)call.args[1] - DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + 500) / 1000;
				output.WriteLine("device: alarm in " + nSeconds + " s, " + Extras(((AndroidJavaObject)call.args[2]).answeredBy.args[2]));
			}
			else if (call.method == "cancelAll")
			{
				output.WriteLine("device: " + call);
			}
			else if (call.method == "show")
			{
				// Joins every recorded call on the same dialog object in order: setButton calls
				// give "[label]" from args[1], and other set calls whose first argument is a
				// string give that string.
				output.WriteLine("device: alert " + string.Join(" ", AndroidJavaObject.calls.Where(c => c.target == call.target && (c.method == "setButton" || c.method.StartsWith("set") && c.args[0] is string)).Select(c => c.method == "setButton" ? "[" + c.args[1] + "]" : c.args[0])));
			}
			else if (call.method == "startActivity")
			{
				// A share is a chooser over the intent with the extras; another intent names its action
				AndroidJavaObject intent = (AndroidJavaObject)call.args[0];
				// An intent that came from another call prints the extras of that call's first
				// argument; any other intent prints the string arguments of the first call
				// recorded on it.
				output.WriteLine("device: startActivity " + (intent.answeredBy != null ? Extras(intent.answeredBy.args[0]) : string.Join(" ", AndroidJavaObject.calls.First(c => c.target == intent).args.OfType<string>())));
			}
		}
	}

	// The player presses the button with that text on the device's last alert shown (its listener tells the game)
	private static void PressAlertButton(string sText, TextWriter output)
	{
		// The latest show call is taken as the alert on screen; of its setButton calls with a
		// matching label, the latest one wins.
		AndroidJavaCall show = AndroidJavaObject.calls.LastOrDefault(c => c.method == "show");
		AndroidJavaCall button = show == null ? null : AndroidJavaObject.calls.LastOrDefault(c => c.target == show.target && c.method == "setButton" && (string)c.args[1] == sText);
		if (button == null)
		{
			output.WriteLine("no alert button: " + sText);
			return;
		}
		((AndroidJavaProxy)button.args[2]).Invoke("onClick", new object[] { show.target, button.args[0] });
	}

	private static string Extras(object intent)
	{
		List<string> extras = new List<string>();
		// Lists the intent's putExtra calls in the order they were recorded.
		foreach (AndroidJavaCall call in AndroidJavaObject.calls.Where(c => c.target == intent && c.method == "putExtra"))
		{
			AndroidJavaObject value = call.args[1] as AndroidJavaObject;
			// A shared file's content URI: the file's path
			object file = value != null && value.answeredBy != null && value.answeredBy.method == "getUriForFile" ? value.answeredBy.args[2] : null;
			// Prints the shared file's path, else the Java object's class name, else the raw
			// value, so a string extra prints as "text=hello".
			extras.Add(call.args[0] + "=" + (file != null ? AndroidJavaObject.calls.First(c => c.target == file).args[0] : value != null ? value.className : call.args[1]));
		}
		return string.Join(", ", extras);
	}

	private static void PrintScreen(TextWriter output)
	{
		output.WriteLine("pages: " + string.Join(", ", GetActivePages()));
		foreach (string text in GetVisibleTexts())
		{
			// Newlines become " / " so each text stays on one output line.
			output.WriteLine("  " + text.Replace("\n", " / "));
		}
		foreach (Slider slider in UnityEngine.Object.FindObjectsOfType<Slider>())
		{
			if (slider.gameObject.activeInHierarchy)
			{
				output.WriteLine(string.Format(CultureInfo.InvariantCulture, "  {0}: {1:F2}", slider.name, slider.value));
			}
		}
		foreach (Image image in UnityEngine.Object.FindObjectsOfType<Image>())
		{
			if (image.type == Image.Type.Filled && image.isActiveAndEnabled)
			{
				output.WriteLine(string.Format(CultureInfo.InvariantCulture, "  {0}: {1:F2} full", image.name, image.fillAmount));
			}
		}
		foreach (cStackable piece in UnityEngine.Object.FindObjectsOfType<cStackable>())
		{
			Vector3 position = piece.transform.position;
			output.WriteLine(string.Format(CultureInfo.InvariantCulture, "  piece {0} at ({1:F1}, {2:F1}), angle {3:F0}", piece.m_StackableType, position.x, position.y, piece.GetAngle()));
		}
		foreach (cStackablePreview preview in global::Main.HUDScreen.m_NextStackablePreviewHolder.GetComponentsInChildren<cStackablePreview>())
		{
			output.WriteLine("  next " + preview.m_StackableType);
		}
		// The Unity object test is false for a null or destroyed object, so there is no line
		// without an ad interface.
		if (global::Main.AdFrameworkInterface && global::Main.AdFrameworkInterface.IsActive())
		{
			output.WriteLine("  advert playing");
		}
		foreach (string text in GUI.texts)
		{
			output.WriteLine("  gui " + text);
		}
		foreach (UnityEngine.Video.VideoPlayer video in UnityEngine.Object.FindObjectsOfType<UnityEngine.Video.VideoPlayer>())
		{
			if (video.isPlaying)
			{
				output.WriteLine("  video playing: " + Path.GetFileName(video.url));
			}
		}
		if (global::Main.RalsaTro && global::Main.RalsaTro.IsShowingNativeMessage())
		{
			output.WriteLine("  alert: " + global::Main.RalsaTro.GetLastShownNativeMessage());
		}
	}

	private static void OnLog(string sCondition, string sStackTrace, LogType type)
	{
		// Plain logs are prefixed "log: " and other types use their lowercased name, such as
		// "warning: "; exceptions add their stack trace on the next line.
		m_Logs.Add(type == LogType.Log ? "log: " + sCondition : type.ToString().ToLowerInvariant() + ": " + sCondition
			+ (type == LogType.Exception ? "\n" + sStackTrace : ""));
	}
}
