// Stand-in for UnityEngine.UI layout and scrolling (Unity UI): CanvasScaler (Unity's scale-factor maths, applied to its
// root Canvas each frame and whenever the canvas is laid out), ScrollRect (normalized positions computed from the content and viewport rects and applied
// by moving the content, as Unity does; no drag inertia), layout groups keeping their settings.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(Canvas))]
	public class CanvasScaler : UIBehaviour
	{
		public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }
		public enum ScreenMatchMode { MatchWidthOrHeight = 0, Expand = 1, Shrink = 2 }

		[SerializeField] ScaleMode m_UiScaleMode = ScaleMode.ConstantPixelSize;
		[SerializeField] float m_ScaleFactor = 1f;
		[SerializeField] Vector2 m_ReferenceResolution = new Vector2(800, 600);
		[SerializeField] ScreenMatchMode m_ScreenMatchMode = ScreenMatchMode.MatchWidthOrHeight;
		[SerializeField] float m_MatchWidthOrHeight;
		[SerializeField] float m_ReferencePixelsPerUnit = 100f;

		public ScaleMode uiScaleMode { get { return m_UiScaleMode; } set { m_UiScaleMode = value; } }
		public float scaleFactor { get { return m_ScaleFactor; } set { m_ScaleFactor = Mathf.Max(0.01f, value); } }
		public Vector2 referenceResolution { get { return m_ReferenceResolution; } set { m_ReferenceResolution = value; } }
		public ScreenMatchMode screenMatchMode { get { return m_ScreenMatchMode; } set { m_ScreenMatchMode = value; } }
		public float matchWidthOrHeight { get { return m_MatchWidthOrHeight; } set { m_MatchWidthOrHeight = value; } }
		public float referencePixelsPerUnit { get { return m_ReferencePixelsPerUnit; } set { m_ReferencePixelsPerUnit = value; } }

		protected override void OnEnable() { base.OnEnable(); Handle(); }
		protected virtual void Update() { Handle(); }

		protected virtual void Handle()
		{
			Canvas canvas = GetComponent<Canvas>();
			// World-space canvases are left alone here; Unity's scaler sets their scale factor
			// from dynamicPixelsPerUnit, a setting this stub lacks.
			if (canvas == null || !canvas.isRootCanvas || canvas.renderMode == RenderMode.WorldSpace)
				return;
			canvas.scaleFactor = ComputeScaleFactor();
			canvas.referencePixelsPerUnit = m_ReferencePixelsPerUnit;
		}

		internal float ComputeScaleFactor()
		{
			// ConstantPhysicalSize also returns scaleFactor in this stub; Unity derives that
			// mode's factor from Screen.dpi and its physical unit settings, which are missing
			// here.
			if (m_UiScaleMode != ScaleMode.ScaleWithScreenSize)
				return m_ScaleFactor;
			float w = Screen.width / m_ReferenceResolution.x, h = Screen.height / m_ReferenceResolution.y;
			switch (m_ScreenMatchMode)
			{
				case ScreenMatchMode.MatchWidthOrHeight: return Mathf.Pow(2f, Mathf.Lerp((float)Math.Log2(w), (float)Math.Log2(h), m_MatchWidthOrHeight));
				case ScreenMatchMode.Expand: return Mathf.Min(w, h);
				default: return Mathf.Max(w, h);
			}
		}
	}

	[RequireComponent(typeof(RectTransform))]
	public class ScrollRect : UIBehaviour
	{
		public enum MovementType { Unrestricted, Elastic, Clamped }

		[Serializable]
		public class ScrollRectEvent : UnityEvent<Vector2> { }

		[SerializeField] RectTransform m_Content;
		[SerializeField] RectTransform m_Viewport;
		[SerializeField] bool m_Horizontal = true;
		[SerializeField] bool m_Vertical = true;
		[SerializeField] MovementType m_MovementType = MovementType.Elastic;
		[SerializeField] bool m_Inertia = true;
		[SerializeField] float m_DecelerationRate = 0.135f;
		[SerializeField] float m_ScrollSensitivity = 1f;
		[SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

		public RectTransform content { get { return m_Content; } set { m_Content = value; } }
		public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }
		public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
		public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }
		public MovementType movementType { get { return m_MovementType; } set { m_MovementType = value; } }
		public bool inertia { get { return m_Inertia; } set { m_Inertia = value; } }
		public float decelerationRate { get { return m_DecelerationRate; } set { m_DecelerationRate = value; } }
		public float scrollSensitivity { get { return m_ScrollSensitivity; } set { m_ScrollSensitivity = value; } }
		public ScrollRectEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
		public Vector2 velocity { get; set; }

		public void StopMovement() { velocity = Vector2.zero; }

		RectTransform viewRect => m_Viewport != null ? m_Viewport : transform as RectTransform;

		public Vector2 normalizedPosition
		{
			get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
			set { SetNormalizedPosition(value.x, 0); SetNormalizedPosition(value.y, 1); }
		}
		public float horizontalNormalizedPosition { get { return GetNormalizedPosition(0); } set { SetNormalizedPosition(value, 0); } }
		public float verticalNormalizedPosition { get { return GetNormalizedPosition(1); } set { SetNormalizedPosition(value, 1); } }

		// Content rect (min, size) in the view's local space, and the view's own rect.
		bool GetBounds(int axis, out float viewMin, out float viewSize, out float contentMin, out float contentSize)
		{
			viewMin = viewSize = contentMin = contentSize = 0f;
			RectTransform view = viewRect;
			if (m_Content == null || view == null)
				return false;
			Rect vr = view.rect, cr = m_Content.rect;
			Vector3 a = view.InverseTransformPoint(m_Content.TransformPoint(new Vector3(cr.xMin, cr.yMin, 0f)));
			Vector3 b = view.InverseTransformPoint(m_Content.TransformPoint(new Vector3(cr.xMax, cr.yMax, 0f)));
			viewMin = axis == 0 ? vr.xMin : vr.yMin;
			viewSize = axis == 0 ? vr.width : vr.height;
			float ca = axis == 0 ? a.x : a.y, cb = axis == 0 ? b.x : b.y;
			contentMin = Mathf.Min(ca, cb);
			contentSize = Mathf.Abs(cb - ca);
			return true;
		}

		float GetNormalizedPosition(int axis)
		{
			if (!GetBounds(axis, out float viewMin, out float viewSize, out float contentMin, out float contentSize))
				return 0f;
			if (contentSize <= viewSize || Mathf.Approximately(contentSize, viewSize))
				return viewMin > contentMin ? 1f : 0f;
			return (viewMin - contentMin) / (contentSize - viewSize);
		}

		void SetNormalizedPosition(float value, int axis)
		{
			if (!GetBounds(axis, out float viewMin, out float viewSize, out float contentMin, out float contentSize))
				return;
			float hidden = contentSize - viewSize;
			float delta = viewMin - value * hidden - contentMin;
			if (Mathf.Abs(delta) <= 0.01f)
				return;
			RectTransform view = viewRect;
			Vector3 d = axis == 0 ? new Vector3(delta, 0f, 0f) : new Vector3(0f, delta, 0f);
			m_Content.position += view.TransformPoint(d) - view.TransformPoint(Vector3.zero);
			// Both velocity axes are zeroed and onValueChanged fires at once here; Unity zeroes
			// only the moved axis and raises the event from LateUpdate once it sees the content
			// has moved.
			velocity = Vector2.zero;
			m_OnValueChanged.Invoke(normalizedPosition);
		}
	}

	/// <summary>
	/// LayoutGroup is empty in this stub, so no child is sized or placed; Unity's layout groups
	/// compute padding, alignment and child rects.
	/// </summary>
	[RequireComponent(typeof(RectTransform))]
	public abstract class LayoutGroup : UIBehaviour { }

	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
		[SerializeField] protected float m_Spacing;
		[SerializeField] protected bool m_ChildForceExpandWidth = true;
		[SerializeField] protected bool m_ChildForceExpandHeight = true;
		[SerializeField] protected bool m_ChildControlWidth = true;
		[SerializeField] protected bool m_ChildControlHeight = true;
		public float spacing { get { return m_Spacing; } set { m_Spacing = value; } }
		public bool childForceExpandWidth { get { return m_ChildForceExpandWidth; } set { m_ChildForceExpandWidth = value; } }
		public bool childForceExpandHeight { get { return m_ChildForceExpandHeight; } set { m_ChildForceExpandHeight = value; } }
		public bool childControlWidth { get { return m_ChildControlWidth; } set { m_ChildControlWidth = value; } }
		public bool childControlHeight { get { return m_ChildControlHeight; } set { m_ChildControlHeight = value; } }
	}

	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
}
