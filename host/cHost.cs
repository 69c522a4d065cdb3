using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The start: Unity's part. Registers the scenes, loads "Loading", runs the player loop on simulated
// time and takes typed commands; after each one it prints the pages shown or hidden and the log lines.
public static class cHost
{
	private static readonly List<string> m_Logs = new List<string>();
	private static HashSet<string> m_ShownPages = new HashSet<string>();
	private static Vector2 m_HoldPosition;

	public static void Boot()
	{
		Engine.Reset();
		Application.logMessageReceived -= OnLog;
		Application.logMessageReceived += OnLog;
		m_Logs.Clear();
		m_ShownPages.Clear();
		cScenes.Register();
		SceneManager.LoadScene("Loading");
	}

	public static void Main(string[] args)
	{
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Boot();
		Execute("wait 0", Console.Out);

		string sLine;
		while ((sLine = Console.ReadLine()) != null)
		{
			Console.WriteLine("> " + sLine);
			if (!Execute(sLine, Console.Out))
			{
				break;
			}
		}
		if (!Engine.HasQuit)
		{
			Engine.Quit();
		}
	}

	// Runs one command; false once the game has quit
	public static bool Execute(string sCommand, TextWriter output)
	{
		string[] words = sCommand.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
		{
			return true;
		}

		switch (words[0])
		{
			case "tap":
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
				for (int i = 1; i <= 4; i++)
				{
					Input.SimulateTouch(Vector2.Lerp(from, to, i / 4.0f), TouchPhase.Moved);
				}
				Input.SimulateTouch(to, TouchPhase.Ended);
				RunTouches();
				break;
			case "click":
				Click(sCommand.Substring(sCommand.IndexOf("click") + 5).Trim(), output);
				Engine.Step();
				break;
			case "slide":
				GameObject.Find(words[1]).GetComponent<Slider>().value = float.Parse(words[2], CultureInfo.InvariantCulture);
				Engine.Step();
				break;
			case "wait":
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
				return true;
		}

		Report(output);
		return !Engine.HasQuit;
	}

	public static List<string> GetActivePages()
	{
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
		m_ShownPages = pages;

		foreach (string log in m_Logs)
		{
			output.WriteLine(log);
		}
		m_Logs.Clear();
	}

	private static void PrintScreen(TextWriter output)
	{
		output.WriteLine("pages: " + string.Join(", ", GetActivePages()));
		foreach (string text in GetVisibleTexts())
		{
			output.WriteLine("  " + text.Replace("\n", " / "));
		}
		foreach (cStackable piece in UnityEngine.Object.FindObjectsOfType<cStackable>())
		{
			Vector3 position = piece.transform.position;
			output.WriteLine(string.Format(CultureInfo.InvariantCulture, "  piece {0} at ({1:F1}, {2:F1}), angle {3:F0}", piece.m_StackableType, position.x, position.y, piece.GetAngle()));
		}
		foreach (cStackablePreview preview in UnityEngine.Object.FindObjectsOfType<cStackablePreview>())
		{
			output.WriteLine("  next " + preview.m_StackableType);
		}
		if (global::Main.AdFrameworkInterface && global::Main.AdFrameworkInterface.IsActive())
		{
			output.WriteLine("  advert playing");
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
		m_Logs.Add(type == LogType.Log ? "log: " + sCondition : type.ToString().ToLowerInvariant() + ": " + sCondition
			+ (type == LogType.Exception ? "\n" + sStackTrace : ""));
	}
}
