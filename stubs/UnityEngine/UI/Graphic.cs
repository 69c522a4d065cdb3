// Stand-in for UnityEngine.UI graphics (Unity UI): Graphic (colour, raycast target, canvas, draw depth, raycast
// filters), MaskableGraphic, Image, RawImage, Text, GraphicRaycaster (hits every enabled raycast-target Graphic of its
// canvas whose RectTransform holds the screen point, topmost first), Mask, RectMask2D. Nothing is drawn: the state
// stays readable; cross-fades take effect at once.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform)), RequireComponent(typeof(CanvasRenderer))]
	public abstract class Graphic : UIBehaviour
	{
		internal static readonly List<Graphic> s_Enabled = new List<Graphic>();

		[SerializeField] protected Material m_Material;
		[SerializeField] Color m_Color = Color.white;
		[SerializeField] bool m_RaycastTarget = true;

		public virtual Color color { get { return m_Color; } set { m_Color = value; } }
		public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
		public virtual Material material { get { return m_Material; } set { m_Material = value; } }
		public RectTransform rectTransform => transform as RectTransform;

		public CanvasRenderer canvasRenderer
		{
			get { CanvasRenderer r = GetComponent<CanvasRenderer>(); return r != null ? r : gameObject.AddComponent<CanvasRenderer>(); }
		}

		// The nearest active and enabled Canvas on this object or above it.
		public Canvas canvas
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Canvas c = t.GetComponent<Canvas>();
					if (c != null && c.isActiveAndEnabled)
						return c;
				}
				return null;
			}
		}

		// Draw order under the root canvas (hierarchy pre-order: later siblings and children draw on top); -1 if not drawn.
		public int depth
		{
			get
			{
				Canvas c = canvas;
				if (c == null || !isActiveAndEnabled)
					return -1;
				Transform root = c.rootCanvas.transform;
				int index = 0;
				for (Transform t = transform; t != root; t = t.parent)
				{
					Transform p = t.parent;
					if (p == null) return -1;
					int sibling = t.GetSiblingIndex();
					for (int i = 0; i < sibling; i++)
						index += CountNodes(p.GetChild(i));
					index++;
				}
				return index;
			}
		}

		static int CountNodes(Transform t)
		{
			int n = 1;
			for (int i = 0; i < t.childCount; i++)
				n += CountNodes(t.GetChild(i));
			return n;
		}

		protected override void OnEnable() { base.OnEnable(); if (!s_Enabled.Contains(this)) s_Enabled.Add(this); }
		protected override void OnDisable() { s_Enabled.Remove(this); base.OnDisable(); }

		public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
		{
			CanvasRenderer r = canvasRenderer;
			if (!useAlpha) targetColor.a = r.GetAlpha();
			r.SetColor(targetColor);
		}

		public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { canvasRenderer.SetAlpha(alpha); }

		/// <summary>
		/// These dirty marks are empty in this stub, so nothing is queued for a rebuild; Unity
		/// registers the graphic with CanvasUpdateRegistry.
		/// </summary>
		public virtual void SetAllDirty() { }
		public virtual void SetVerticesDirty() { }
		public virtual void SetLayoutDirty() { }

		// Unity's Graphic.Raycast: every enabled ICanvasRaycastFilter above the graphic (CanvasGroup, Mask, ...) must accept
		// the point, stopping at a Canvas that overrides sorting; CanvasGroups above one that ignores its parents are skipped.
		public virtual bool Raycast(Vector2 sp, Camera eventCamera)
		{
			if (!isActiveAndEnabled)
				return false;
			bool ignoreParentGroups = false;
			for (Transform t = transform; t != null;)
			{
				bool continueTraversal = true;
				foreach (Component component in t.GetComponents<Component>())
				{
					if (component is Canvas cv && cv.overrideSorting)
						continueTraversal = false;
					if (!(component is ICanvasRaycastFilter filter))
						continue;
					if (component is Behaviour b && !b.enabled)
						continue;
					if (component is CanvasGroup group)
					{
						if (ignoreParentGroups) continue;
						if (group.ignoreParentGroups) ignoreParentGroups = true;
					}
					if (!filter.IsRaycastLocationValid(sp, eventCamera))
						return false;
				}
				t = continueTraversal ? t.parent : null;
			}
			return true;
		}
	}

	public abstract class MaskableGraphic : Graphic
	{
		[SerializeField] bool m_Maskable = true;
		public bool maskable { get { return m_Maskable; } set { m_Maskable = value; } }
	}

	/// <summary>
	/// Image does not implement ICanvasRaycastFilter in this stub, so hits ignore the sprite's
	/// alpha; Unity's Image does, using alphaHitTestMinimumThreshold.
	/// </summary>
	public class Image : MaskableGraphic
	{
		public enum Type { Simple, Sliced, Tiled, Filled }
		public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }

		[SerializeField] Sprite m_Sprite;
		[System.NonSerialized] Sprite m_OverrideSprite;
		[SerializeField] Type m_Type = Type.Simple;
		[SerializeField] bool m_PreserveAspect;
		[SerializeField] bool m_FillCenter = true;
		[SerializeField] FillMethod m_FillMethod = FillMethod.Radial360;
		[SerializeField] float m_FillAmount = 1f;
		[SerializeField] bool m_FillClockwise = true;
		[SerializeField] int m_FillOrigin;

		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
		public Sprite overrideSprite { get { return m_OverrideSprite != null ? m_OverrideSprite : m_Sprite; } set { m_OverrideSprite = value; } }
		public Type type { get { return m_Type; } set { m_Type = value; } }
		public bool preserveAspect { get { return m_PreserveAspect; } set { m_PreserveAspect = value; } }
		public bool fillCenter { get { return m_FillCenter; } set { m_FillCenter = value; } }
		public FillMethod fillMethod { get { return m_FillMethod; } set { m_FillMethod = value; } }
		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
		public bool fillClockwise { get { return m_FillClockwise; } set { m_FillClockwise = value; } }
		public int fillOrigin { get { return m_FillOrigin; } set { m_FillOrigin = value; } }
	}

	public class RawImage : MaskableGraphic
	{
		[SerializeField] Texture m_Texture;
		[SerializeField] Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);

		public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
		public Rect uvRect { get { return m_UVRect; } set { m_UVRect = value; } }
	}

	public class Text : MaskableGraphic
	{
		[SerializeField] protected string m_Text = string.Empty;
		[SerializeField] int m_FontSize = 14;
		[SerializeField] bool m_RichText = true;

		public virtual string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }
		public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
		public bool supportRichText { get { return m_RichText; } set { m_RichText = value; } }
	}

	[RequireComponent(typeof(Canvas))]
	public class GraphicRaycaster : BaseRaycaster
	{
		[SerializeField] bool m_IgnoreReversedGraphics = true;
		public bool ignoreReversedGraphics { get { return m_IgnoreReversedGraphics; } set { m_IgnoreReversedGraphics = value; } }

		internal Canvas canvas => GetComponent<Canvas>();

		public override Camera eventCamera
		{
			get
			{
				Canvas c = canvas;
				if (c == null || c.renderMode == RenderMode.ScreenSpaceOverlay || (c.renderMode == RenderMode.ScreenSpaceCamera && c.worldCamera == null))
					return null;
				return c.worldCamera != null ? c.worldCamera : Camera.main;
			}
		}

		public override int sortOrderPriority
		{
			get { Canvas c = canvas; return c != null && c.renderMode == RenderMode.ScreenSpaceOverlay ? c.sortingOrder : base.sortOrderPriority; }
		}

		public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
		{
			Canvas c = canvas;
			if (c == null || !c.isActiveAndEnabled)
				return;
			Camera cam = eventCamera;
			Vector2 pos = eventData.position;
			var hits = new List<KeyValuePair<int, Graphic>>();
			foreach (Graphic g in Graphic.s_Enabled.ToArray())
			{
				if (g == null || !g.raycastTarget || g.canvas != c)
					continue;
				CanvasRenderer cr = g.GetComponent<CanvasRenderer>();
				if (cr != null && cr.cull)
					continue;
				int d = g.depth;
				if (d < 0 || g.rectTransform == null || !RectTransformUtility.RectangleContainsScreenPoint(g.rectTransform, pos, cam))
					continue;
				if (g.Raycast(pos, cam))
					hits.Add(new KeyValuePair<int, Graphic>(d, g));
			}
			hits.Sort((a, b) => b.Key.CompareTo(a.Key));
			foreach (KeyValuePair<int, Graphic> h in hits)
			{
				Transform t = h.Value.transform;
				float distance = 0f;
				// Here the reversed-graphic check runs only with a camera, and distance is depth
				// along the camera's forward axis. Unity also drops overlay graphics whose forward
				// points away from +z. Unity measures distance along the pointer's ray to the
				// graphic's plane.
				if (cam != null && c.renderMode != RenderMode.ScreenSpaceOverlay)
				{
					Transform ct = cam.transform;
					if (m_IgnoreReversedGraphics && Vector3.Dot(ct.forward, t.forward) <= 0f)
						continue;
					distance = Vector3.Dot(ct.forward, t.position - ct.position);
					if (distance < 0f)
						continue;
				}
				resultAppendList.Add(new RaycastResult
				{
					gameObject = h.Value.gameObject,
					module = this,
					distance = distance,
					screenPosition = pos,
					worldPosition = t.position,
					index = resultAppendList.Count,
					depth = h.Key,
					sortingOrder = c.sortingOrder,
				});
			}
		}
	}

	[RequireComponent(typeof(RectTransform))]
	public class Mask : UIBehaviour, ICanvasRaycastFilter
	{
		[SerializeField] bool m_ShowMaskGraphic = true;
		public bool showMaskGraphic { get { return m_ShowMaskGraphic; } set { m_ShowMaskGraphic = value; } }
		public RectTransform rectTransform => transform as RectTransform;

		public virtual bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
		{
			return !isActiveAndEnabled || RectTransformUtility.RectangleContainsScreenPoint(rectTransform, sp, eventCamera);
		}
	}

	[RequireComponent(typeof(RectTransform))]
	public class RectMask2D : UIBehaviour, ICanvasRaycastFilter
	{
		public RectTransform rectTransform => transform as RectTransform;

		public virtual bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
		{
			return !isActiveAndEnabled || RectTransformUtility.RectangleContainsScreenPoint(rectTransform, sp, eventCamera);
		}
	}
}
