// Stand-in for UnityEngine's UI canvas (Unity engine, namespace UnityEngine as in Unity): Canvas (render mode, camera,
// sorting, scale factor; a root canvas drives its RectTransform to cover the screen as Unity does: screen pixels for
// ScreenSpaceOverlay, the camera's view at planeDistance for ScreenSpaceCamera), CanvasGroup, CanvasRenderer (colour
// and alpha kept, nothing drawn), ICanvasRaycastFilter.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

	public interface ICanvasRaycastFilter
	{
		bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
	}

	[RequireComponent(typeof(RectTransform))]
	public sealed class Canvas : Behaviour
	{
		static readonly List<Canvas> s_Canvases = new List<Canvas>();

		internal override void OnEngineAdded() { s_Canvases.Add(this); }
		internal override void OnEngineRemoved() { s_Canvases.Remove(this); }

		[SerializeField] RenderMode m_RenderMode;
		[SerializeField] Camera m_Camera;
		[SerializeField] float m_PlaneDistance = 100f;
		[SerializeField] int m_SortingOrder;
		[SerializeField] string m_SortingLayerName = "Default";
		[SerializeField] bool m_OverrideSorting;
		[SerializeField] bool m_PixelPerfect;
		[SerializeField] float m_ScaleFactor = 1f;
		[SerializeField] float m_ReferencePixelsPerUnit = 100f;

		public RenderMode renderMode { get { return m_RenderMode; } set { m_RenderMode = value; } }
		public Camera worldCamera { get { return m_Camera; } set { m_Camera = value; } }
		public float planeDistance { get { return m_PlaneDistance; } set { m_PlaneDistance = value; } }
		public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
		public string sortingLayerName { get { return m_SortingLayerName; } set { m_SortingLayerName = value; } }
		public bool overrideSorting { get { return m_OverrideSorting; } set { m_OverrideSorting = value; } }
		public bool pixelPerfect { get { return m_PixelPerfect; } set { m_PixelPerfect = value; } }
		public float scaleFactor { get { return m_ScaleFactor; } set { m_ScaleFactor = Mathf.Max(0.0001f, value); } }
		public float referencePixelsPerUnit { get { return m_ReferencePixelsPerUnit; } set { m_ReferencePixelsPerUnit = value; } }

		// The nearest enabled Canvas above this one, if any.
		Canvas parentCanvas
		{
			get
			{
				for (Transform t = transform.parent; t != null; t = t.parent)
				{
					Canvas c = t.GetComponent<Canvas>();
					if (c != null && c.enabled)
						return c;
				}
				return null;
			}
		}

		public bool isRootCanvas => parentCanvas == null;
		public Canvas rootCanvas { get { Canvas c = this; for (Canvas p = c.parentCanvas; p != null; p = p.parentCanvas) c = p; return c; } }

		public Rect pixelRect => new Rect(0f, 0f, Screen.width, Screen.height);

		// Sizes and places every active root screen-space canvas, as Unity does before it renders canvases.
		public static void ForceUpdateCanvases()
		{
			// Unity raises willRenderCanvases here so that layout and graphics rebuild first; this
			// stub only refits the root screen-space canvases.
			s_Canvases.RemoveAll(c => c == null);
			foreach (Canvas c in s_Canvases.ToArray())
				if (c.isActiveAndEnabled && c.m_RenderMode != RenderMode.WorldSpace && c.isRootCanvas)
					c.FitToScreen();
		}

		void FitToScreen()
		{
			var rt = transform as RectTransform;
			if (rt == null)
				return;
			var scaler = GetComponent<UI.CanvasScaler>();
			if (scaler != null && scaler.enabled)
				m_ScaleFactor = scaler.ComputeScaleFactor();
			float w = Screen.width, h = Screen.height, s = m_ScaleFactor;
			rt.anchorMin = Vector2.zero;
			rt.anchorMax = Vector2.zero;
			rt.pivot = new Vector2(0.5f, 0.5f);
			rt.sizeDelta = new Vector2(w / s, h / s);
			Camera cam = m_Camera;
			if (m_RenderMode == RenderMode.ScreenSpaceOverlay || cam == null)
			{
				rt.rotation = Quaternion.identity;
				rt.position = new Vector3(w * 0.5f, h * 0.5f, 0f);
				rt.localScale = new Vector3(s, s, s);
				return;
			}
			Transform ct = cam.transform;
			float worldHeight = cam.orthographic
				? 2f * cam.orthographicSize
				: 2f * m_PlaneDistance * Mathf.Tan(cam.fieldOfView * 0.5f * Mathf.Deg2Rad);
			float k = worldHeight / h * s;
			rt.rotation = ct.rotation;
			rt.position = ct.position + ct.forward * m_PlaneDistance;
			rt.localScale = new Vector3(k, k, k);
		}
	}

	public sealed class CanvasGroup : Behaviour, ICanvasRaycastFilter
	{
		[SerializeField] float m_Alpha = 1f;
		[SerializeField] bool m_Interactable = true;
		[SerializeField] bool m_BlocksRaycasts = true;
		[SerializeField] bool m_IgnoreParentGroups;

		public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
		public bool blocksRaycasts { get { return m_BlocksRaycasts; } set { m_BlocksRaycasts = value; } }
		public bool ignoreParentGroups { get { return m_IgnoreParentGroups; } set { m_IgnoreParentGroups = value; } }

		public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera) { return m_BlocksRaycasts; }
	}

	public sealed class CanvasRenderer : Component
	{
		[SerializeField] Color m_Color = Color.white;
		public bool cull { get; set; }
		public Color GetColor() { return m_Color; }
		public void SetColor(Color color) { m_Color = color; }
		public float GetAlpha() { return m_Color.a; }
		public void SetAlpha(float alpha) { m_Color.a = alpha; }

		// This renderer's alpha times the alphas of the enabled CanvasGroups above it (up to one ignoring its parents).
		public float GetInheritedAlpha()
		{
			float a = m_Color.a;
			for (Transform t = transform; t != null; t = t.parent)
			{
				CanvasGroup g = t.GetComponent<CanvasGroup>();
				if (g == null || !g.enabled) continue;
				a *= g.alpha;
				if (g.ignoreParentGroups) break;
			}
			return a;
		}
	}
}
