// Stand-in for UnityEngine.EventSystems (Unity UI event system): UIBehaviour, EventSystem (current = first enabled one,
// RaycastAll over the enabled GraphicRaycasters, topmost first), StandaloneInputModule (turns the engine's touches into
// pointer down / up / click on the object hit, as Unity's module does), PointerEventData, RaycastResult, handler interfaces.
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void OnEnable() { }
		protected virtual void OnDisable() { }
		public virtual bool IsActive() { return isActiveAndEnabled; }
	}

	public interface IEventSystemHandler { }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

	public class BaseEventData
	{
		protected readonly EventSystem m_EventSystem;
		public BaseEventData(EventSystem eventSystem) { m_EventSystem = eventSystem; }
		public bool used { get; private set; }
		public void Use() { used = true; }
		public BaseInputModule currentInputModule => m_EventSystem != null ? m_EventSystem.currentInputModule : null;
		public GameObject selectedObject
		{
			get { return m_EventSystem != null ? m_EventSystem.currentSelectedGameObject : null; }
			set { m_EventSystem?.SetSelectedGameObject(value); }
		}
	}

	public class PointerEventData : BaseEventData
	{
		public enum InputButton { Left = 0, Right = 1, Middle = 2 }

		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
		public int pointerId { get; set; } = -1;
		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
		public Vector2 pressPosition { get; set; }
		public InputButton button { get; set; }
		public int clickCount { get; set; }
		public float clickTime { get; set; }
		public bool eligibleForClick { get; set; }
		public RaycastResult pointerCurrentRaycast { get; set; }
		public RaycastResult pointerPressRaycast { get; set; }
		public GameObject pointerEnter { get; set; }
		public GameObject pointerPress { get; set; }
		public GameObject rawPointerPress { get; set; }
		public Camera enterEventCamera => pointerCurrentRaycast.module != null ? pointerCurrentRaycast.module.eventCamera : null;
		public Camera pressEventCamera => pointerPressRaycast.module != null ? pointerPressRaycast.module.eventCamera : null;
	}

	public struct RaycastResult
	{
		GameObject m_GameObject;
		public GameObject gameObject { get { return m_GameObject; } set { m_GameObject = value; } }
		public BaseRaycaster module;
		public float distance;
		public float index;
		public int depth;
		public int sortingLayer;
		public int sortingOrder;
		public Vector3 worldPosition;
		public Vector2 screenPosition;
		public bool isValid => module != null && gameObject != null;
		public void Clear() { this = default; }
	}

	public abstract class BaseRaycaster : UIBehaviour
	{
		internal static readonly List<BaseRaycaster> s_Raycasters = new List<BaseRaycaster>();

		public abstract Camera eventCamera { get; }
		public virtual int sortOrderPriority => int.MinValue;
		public virtual int renderOrderPriority => int.MinValue;
		public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);

		protected override void OnEnable() { base.OnEnable(); if (!s_Raycasters.Contains(this)) s_Raycasters.Add(this); }
		protected override void OnDisable() { s_Raycasters.Remove(this); base.OnDisable(); }
	}

	public abstract class BaseInputModule : UIBehaviour
	{
		protected EventSystem eventSystem => GetComponent<EventSystem>();
		public abstract void Process();
		public virtual bool IsModuleSupported() { return true; }
		public virtual bool ShouldActivateModule() { return enabled && gameObject.activeInHierarchy; }
	}

	// Touch input: a touch that begins presses the topmost object handling pointer down (or click); the touch ending
	// over the same pressed object clicks it (Button.onClick), as Unity's StandaloneInputModule.ProcessTouchEvents.
	public class StandaloneInputModule : BaseInputModule
	{
		[SerializeField] bool m_ForceModuleActive;
		public bool forceModuleActive { get { return m_ForceModuleActive; } set { m_ForceModuleActive = value; } }

		[NonSerialized] readonly Dictionary<int, PointerEventData> m_Pointers = new Dictionary<int, PointerEventData>();

		/// <summary>
		/// Only touches are handled; Unity's StandaloneInputModule also turns the mouse into
		/// pointer events when no touch is present, and it sends enter, exit, drag and keyboard
		/// navigation events, none of which happen here.
		/// </summary>
		public override void Process()
		{
			EventSystem es = eventSystem;
			for (int i = 0; i < Input.touchCount; i++)
			{
				Touch t = Input.GetTouch(i);
				if (!m_Pointers.TryGetValue(t.fingerId, out PointerEventData data))
					m_Pointers[t.fingerId] = data = new PointerEventData(es) { pointerId = t.fingerId };
				data.delta = t.position - data.position;
				data.position = t.position;
				var hits = new List<RaycastResult>();
				es.RaycastAll(data, hits);
				data.pointerCurrentRaycast = hits.Count > 0 ? hits[0] : default;
				GameObject over = data.pointerCurrentRaycast.gameObject;

				if (t.phase == TouchPhase.Began)
				{
					data.eligibleForClick = true;
					data.pressPosition = data.position;
					data.pointerPressRaycast = data.pointerCurrentRaycast;
					data.rawPointerPress = over;
					// clickCount and clickTime are never set in this stub, whereas Unity updates
					// them on each press to count repeated clicks.
					GameObject press = ExecuteEvents.ExecuteHierarchy<IPointerDownHandler>(over, h => h.OnPointerDown(data));
					data.pointerPress = press ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
				}
				else if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
				{
					GameObject press = data.pointerPress;
					if (press != null)
						ExecuteEvents.Execute<IPointerUpHandler>(press, h => h.OnPointerUp(data));
					if (t.phase == TouchPhase.Ended && data.eligibleForClick && press != null && press == ExecuteEvents.GetEventHandler<IPointerClickHandler>(over))
						ExecuteEvents.Execute<IPointerClickHandler>(press, h => h.OnPointerClick(data));
					m_Pointers.Remove(t.fingerId);
				}
			}
		}
	}

	public static class ExecuteEvents
	{
		static IEnumerable<T> Handlers<T>(GameObject go) where T : class, IEventSystemHandler
		{
			foreach (Component c in go.GetComponents<Component>())
				if (c is T h && (!(c is Behaviour b) || b.isActiveAndEnabled))
					yield return h;
		}

		public static bool Execute<T>(GameObject target, Action<T> functor) where T : class, IEventSystemHandler
		{
			if (target == null) return false;
			bool any = false;
			// An exception thrown by a handler propagates out of this loop and skips the remaining
			// handlers, unlike Unity, which catches and logs each handler's exception and goes on.
			foreach (T h in new List<T>(Handlers<T>(target))) { functor(h); any = true; }
			return any;
		}

		public static GameObject GetEventHandler<T>(GameObject root) where T : class, IEventSystemHandler
		{
			for (Transform t = root != null ? root.transform : null; t != null; t = t.parent)
				foreach (T h in Handlers<T>(t.gameObject))
					return t.gameObject;
			return null;
		}

		public static GameObject ExecuteHierarchy<T>(GameObject root, Action<T> functor) where T : class, IEventSystemHandler
		{
			GameObject target = GetEventHandler<T>(root);
			Execute(target, functor);
			return target;
		}
	}

	public class EventSystem : UIBehaviour
	{
		static readonly List<EventSystem> s_EventSystems = new List<EventSystem>();

		public static EventSystem current
		{
			get { s_EventSystems.RemoveAll(e => e == null); return s_EventSystems.Count > 0 ? s_EventSystems[0] : null; }
			set
			{
				int i = s_EventSystems.IndexOf(value);
				if (i > 0) { s_EventSystems.RemoveAt(i); s_EventSystems.Insert(0, value); }
			}
		}

		[SerializeField] GameObject m_FirstSelected;
		public GameObject firstSelectedGameObject { get { return m_FirstSelected; } set { m_FirstSelected = value; } }
		public GameObject currentSelectedGameObject { get; private set; }
		public BaseInputModule currentInputModule { get; private set; }
		public bool sendNavigationEvents { get; set; } = true;
		public int pixelDragThreshold { get; set; } = 10;

		protected override void OnEnable() { base.OnEnable(); s_EventSystems.Add(this); }
		protected override void OnDisable() { s_EventSystems.Remove(this); base.OnDisable(); }

		/// <summary>
		/// This stub only stores the object; Unity also sends deselect to the old selection and
		/// select to the new one.
		/// </summary>
		public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }

		// Every enabled raycaster adds its hits; sorted as Unity's EventSystem.RaycastComparer (topmost first).
		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
		{
			raycastResults.Clear();
			// This stub forces a canvas update before casting; Unity's RaycastAll does not.
			Canvas.ForceUpdateCanvases();
			BaseRaycaster.s_Raycasters.RemoveAll(r => r == null);
			Graphic.s_Enabled.RemoveAll(g => g == null);
			foreach (BaseRaycaster r in BaseRaycaster.s_Raycasters.ToArray())
				if (r.IsActive())
					r.Raycast(eventData, raycastResults);
			raycastResults.Sort(Compare);
		}

		/// <summary>
		/// Unlike Unity's RaycastComparer, this ignores the event cameras' depth and the sorting
		/// layer; the remaining keys keep Unity's order.
		/// </summary>
		static int Compare(RaycastResult a, RaycastResult b)
		{
			if (a.module != b.module)
			{
				if (a.module.sortOrderPriority != b.module.sortOrderPriority) return b.module.sortOrderPriority.CompareTo(a.module.sortOrderPriority);
				if (a.module.renderOrderPriority != b.module.renderOrderPriority) return b.module.renderOrderPriority.CompareTo(a.module.renderOrderPriority);
			}
			if (a.sortingOrder != b.sortingOrder) return b.sortingOrder.CompareTo(a.sortingOrder);
			if (a.depth != b.depth && RootOf(a.module) == RootOf(b.module)) return b.depth.CompareTo(a.depth);
			if (a.distance != b.distance) return a.distance.CompareTo(b.distance);
			return a.index.CompareTo(b.index);
		}

		static Object RootOf(BaseRaycaster r) { return r is GraphicRaycaster g && g.canvas != null ? g.canvas.rootCanvas : (Object)r; }

		/// <summary>
		/// Modules get no UpdateModule, ActivateModule or DeactivateModule calls here, unlike
		/// Unity, which makes these calls when it ticks or switches modules.
		/// </summary>
		protected virtual void Update()
		{
			if (current != this) return;
			BaseInputModule module = null;
			foreach (BaseInputModule m in GetComponents<BaseInputModule>())
				if (m.IsActive() && m.IsModuleSupported() && (m.ShouldActivateModule() || (m is StandaloneInputModule s && s.forceModuleActive)))
				{ module = m; break; }
			currentInputModule = module;
			module?.Process();
		}
	}
}
