// Stand-in for UnityEngine (Unity engine): Input, read by the game as Unity's; fed by the host and tests
// through the non-Unity Input.SimulateTouch / Input.SimulateKey, one queued event per finger per frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
	public enum TouchType { Direct = 0, Indirect = 1, Stylus = 2 }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 rawPosition { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
		public float pressure { get; set; }
		public float maximumPossiblePressure { get; set; }
		public TouchType type { get; set; }
		public float radius { get; set; }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
		Mouse0 = 323, Mouse1 = 324, Mouse2 = 325, Menu = 319,
	}

	public static class Input
	{
		static readonly Dictionary<int, Queue<(Vector2 pos, TouchPhase phase)>> s_Queued = new Dictionary<int, Queue<(Vector2, TouchPhase)>>();
		static readonly SortedDictionary<int, Touch> s_Touches = new SortedDictionary<int, Touch>();
		static Touch[] s_Visible = new Touch[0];
		static readonly Queue<(KeyCode key, bool down)> s_KeyEvents = new Queue<(KeyCode, bool)>();
		static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>(), s_Down = new HashSet<KeyCode>(), s_Up = new HashSet<KeyCode>();
		static Vector3 s_Mouse;

		public static bool touchSupported => true;
		public static bool touchPressureSupported => false;
		public static bool multiTouchEnabled { get; set; } = true;
		public static bool simulateMouseWithTouches { get; set; } = true;
		/// <summary>
		/// Fixed to false in this stub, and mouse input only follows the first touch; Unity reports
		/// whether a mouse device is attached.
		/// </summary>
		public static bool mousePresent => false;
		public static int touchCount => s_Visible.Length;
		public static Touch GetTouch(int index) => s_Visible[index];
		public static Touch[] touches => (Touch[])s_Visible.Clone();
		public static Vector3 mousePosition => s_Mouse;
		/// <summary>
		/// Always zero in this stub; Unity gives the scroll wheel's movement for the current frame.
		/// </summary>
		public static Vector2 mouseScrollDelta => Vector2.zero;
		public static bool anyKey => s_Held.Count > 0 || s_Visible.Length > 0;
		public static bool anyKeyDown => s_Down.Count > 0 || s_Visible.Any(t => t.phase == TouchPhase.Began);

		public static bool GetKey(KeyCode key) => s_Held.Contains(key) || (key >= KeyCode.Mouse0 && key <= KeyCode.Mouse2 && GetMouseButton(key - KeyCode.Mouse0));
		public static bool GetKeyDown(KeyCode key) => s_Down.Contains(key) || (key >= KeyCode.Mouse0 && key <= KeyCode.Mouse2 && GetMouseButtonDown(key - KeyCode.Mouse0));
		public static bool GetKeyUp(KeyCode key) => s_Up.Contains(key) || (key >= KeyCode.Mouse0 && key <= KeyCode.Mouse2 && GetMouseButtonUp(key - KeyCode.Mouse0));

		/// <summary>Mouse button 0 follows the first touch (Unity's mouse simulation on touch devices).</summary>
		public static bool GetMouseButton(int button) => button == 0 && simulateMouseWithTouches && s_Visible.Length > 0 && s_Visible[0].phase != TouchPhase.Ended && s_Visible[0].phase != TouchPhase.Canceled;
		public static bool GetMouseButtonDown(int button) => button == 0 && simulateMouseWithTouches && s_Visible.Length > 0 && s_Visible[0].phase == TouchPhase.Began;
		public static bool GetMouseButtonUp(int button) => button == 0 && simulateMouseWithTouches && s_Visible.Length > 0 && (s_Visible[0].phase == TouchPhase.Ended || s_Visible[0].phase == TouchPhase.Canceled);

		/// <summary>
		/// Every axis reads 0 and every button reads false in this stub, whatever the name; Unity
		/// reads the axes set up in the Input Manager and throws an ArgumentException for a name
		/// that is not set up.
		/// </summary>
		public static float GetAxis(string axisName) => 0f;
		public static float GetAxisRaw(string axisName) => 0f;
		public static bool GetButton(string buttonName) => false;
		public static bool GetButtonDown(string buttonName) => false;
		public static bool GetButtonUp(string buttonName) => false;

		/// <summary>Not Unity: queues a touch event at a screen point (pixels, origin bottom-left). Each finger shows
		/// one queued event per frame: Began, then Moved/Stationary..., then Ended; a held finger with nothing
		/// queued is Stationary.</summary>
		public static void SimulateTouch(Vector2 position, TouchPhase phase, int fingerId = 0)
		{
			if (!s_Queued.TryGetValue(fingerId, out var q)) s_Queued[fingerId] = q = new Queue<(Vector2, TouchPhase)>();
			q.Enqueue((position, phase));
		}

		/// <summary>Not Unity: a key goes down (true) or up (false) at the next frame.</summary>
		public static void SimulateKey(KeyCode key, bool down) => s_KeyEvents.Enqueue((key, down));

		/// <summary>Not Unity: true while simulated touch events wait in the queue.</summary>
		public static bool HasPendingTouches => s_Queued.Values.Any(q => q.Count > 0);

		internal static void BeginFrame()
		{
			foreach (var id in s_Touches.Keys.ToList())
			{
				var t = s_Touches[id];
				if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) s_Touches.Remove(id);
				else { t.phase = TouchPhase.Stationary; t.deltaPosition = Vector2.zero; s_Touches[id] = t; }
			}
			foreach (var kv in s_Queued)
			{
				if (kv.Value.Count == 0) continue;
				var (pos, phase) = kv.Value.Dequeue();
				bool had = s_Touches.TryGetValue(kv.Key, out var t);
				if (!had || phase == TouchPhase.Began)
					t = new Touch { fingerId = kv.Key, position = pos, tapCount = 1, maximumPossiblePressure = 1f, pressure = 1f };
				t.deltaPosition = pos - t.position;
				t.position = t.rawPosition = pos;
				t.phase = phase;
				t.deltaTime = Engine.FrameSeconds;
				s_Touches[kv.Key] = t;
			}
			var all = s_Touches.Values.ToArray();
			s_Visible = multiTouchEnabled || all.Length <= 1 ? all : new[] { all[0] };
			if (s_Visible.Length > 0) s_Mouse = s_Visible[0].position;

			s_Down.Clear(); s_Up.Clear();
			var seen = new HashSet<KeyCode>();
			while (s_KeyEvents.Count > 0 && !seen.Contains(s_KeyEvents.Peek().key))
			{
				var (key, down) = s_KeyEvents.Dequeue();
				seen.Add(key);
				if (down && s_Held.Add(key)) s_Down.Add(key);
				else if (!down && s_Held.Remove(key)) s_Up.Add(key);
			}
		}

		internal static void Reset()
		{
			s_Queued.Clear(); s_Touches.Clear(); s_Visible = new Touch[0]; s_KeyEvents.Clear();
			s_Held.Clear(); s_Down.Clear(); s_Up.Clear(); s_Mouse = Vector3.zero; multiTouchEnabled = true;
		}
	}
}
