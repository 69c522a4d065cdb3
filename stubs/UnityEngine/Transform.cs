// Stand-in for UnityEngine (Unity engine): Transform (hierarchy, local/world pose composed through the
// parents) and RectTransform (anchors, pivot and size against the parent rect).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public enum Space { World = 0, Self = 1 }

	public class Transform : Component, IEnumerable
	{
		[NonSerialized] internal Transform m_Parent;
		[NonSerialized] internal readonly List<Transform> m_Children = new List<Transform>();
		internal Vector3 m_LocalPosition;
		internal Quaternion m_LocalRotation = Quaternion.identity;
		internal Vector3 m_LocalScale = Vector3.one;

		protected internal Transform() { }

		internal virtual Vector3 GetLocalPosition() => m_LocalPosition;
		internal virtual void SetLocalPosition(Vector3 v) => m_LocalPosition = v;

		public Vector3 localPosition { get => GetLocalPosition(); set => SetLocalPosition(value); }
		public Quaternion localRotation { get => m_LocalRotation; set => m_LocalRotation = value; }
		public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }
		public Vector3 localEulerAngles { get => m_LocalRotation.eulerAngles; set => m_LocalRotation = Quaternion.Euler(value); }

		public Vector3 position
		{
			get => m_Parent != null ? m_Parent.TransformPoint(localPosition) : localPosition;
			set => localPosition = m_Parent != null ? m_Parent.InverseTransformPoint(value) : value;
		}
		public Quaternion rotation
		{
			get => m_Parent != null ? m_Parent.rotation * m_LocalRotation : m_LocalRotation;
			set => m_LocalRotation = m_Parent != null ? Quaternion.Inverse(m_Parent.rotation) * value : value;
		}
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 lossyScale => m_Parent != null ? Vector3.Scale(m_Parent.lossyScale, m_LocalScale) : m_LocalScale;
		/// <summary>
		/// Setting right or up here only turns the object about z, by the angle between the xy
		/// parts of the two vectors, so any z in the value is ignored; Unity uses a full 3D
		/// Quaternion.FromToRotation instead.
		/// </summary>
		public Vector3 right { get => rotation * Vector3.right; set => rotation = FromTo(Vector3.right, value); }
		public Vector3 up { get => rotation * Vector3.up; set => rotation = FromTo(Vector3.up, value); }
		/// <summary>
		/// forward has no setter in this stub, unlike Unity, where setting it assigns
		/// Quaternion.LookRotation(value) to rotation.
		/// </summary>
		public Vector3 forward => rotation * Vector3.forward;

		static Quaternion FromTo(Vector3 from, Vector3 to)
		{
			// rotation about z only (the 2D case)
			float a = Mathf.Atan2(to.y, to.x) - Mathf.Atan2(from.y, from.x);
			return Quaternion.Euler(0, 0, a * Mathf.Rad2Deg);
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			var v = localPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, p);
			return m_Parent != null ? m_Parent.TransformPoint(v) : v;
		}
		public Vector3 TransformPoint(float x, float y, float z) => TransformPoint(new Vector3(x, y, z));
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (m_Parent != null) p = m_Parent.InverseTransformPoint(p);
			return Divide(Quaternion.Inverse(m_LocalRotation) * (p - localPosition), m_LocalScale);
		}
		public Vector3 InverseTransformPoint(float x, float y, float z) => InverseTransformPoint(new Vector3(x, y, z));
		public Vector3 TransformDirection(Vector3 d) => rotation * d;
		public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;
		public Vector3 TransformVector(Vector3 v) => TransformPoint(v) - TransformPoint(Vector3.zero);
		public Vector3 InverseTransformVector(Vector3 v) => InverseTransformPoint(v) - InverseTransformPoint(Vector3.zero);

		static Vector3 Divide(Vector3 a, Vector3 b) =>
			new Vector3(b.x != 0 ? a.x / b.x : 0, b.y != 0 ? a.y / b.y : 0, b.z != 0 ? a.z / b.z : 0);

		public void Translate(Vector3 translation, Space relativeTo = Space.Self) =>
			position += relativeTo == Space.Self ? TransformDirection(translation) : translation;
		public void Translate(float x, float y, float z, Space relativeTo = Space.Self) => Translate(new Vector3(x, y, z), relativeTo);
		public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
		{
			var q = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self) m_LocalRotation = m_LocalRotation * q;
			else rotation = q * rotation;
		}
		public void Rotate(float x, float y, float z, Space relativeTo = Space.Self) => Rotate(new Vector3(x, y, z), relativeTo);
		public void SetPositionAndRotation(Vector3 p, Quaternion r) { rotation = r; position = p; }

		// ------------------------------------------------------------ hierarchy
		public Transform parent { get => m_Parent; set => SetParent(value, true); }
		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == m_Parent) return;
			if (p != null && p.IsChildOf(this)) { Debug.LogError("Can't parent a Transform to itself or to one of its children."); return; }
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			var go = m_GameObject;
			bool wasActive = go.activeInHierarchy;
			var scene = go.Root.m_Scene;
			if (m_Parent != null) m_Parent.m_Children.Remove(this);
			m_Parent = null;
			if (p != null) Attach(p);
			else go.m_Scene = scene ?? SceneManager.TargetScene;
			if (worldPositionStays)
			{
				rotation = wr;
				localScale = p != null ? Divide(ws, p.lossyScale) : ws;
				position = wp;
			}
			if (wasActive != go.activeInHierarchy) Engine.HierarchyChanged(go);
		}
		internal void Attach(Transform p) { m_Parent = p; p.m_Children.Add(this); }

		public Transform root { get { var t = this; while (t.m_Parent != null) t = t.m_Parent; return t; } }
		public int childCount => m_Children.Count;
		public Transform GetChild(int index) => m_Children[index];
		public bool IsChildOf(Transform p)
		{
			for (var t = this; t != null; t = t.m_Parent) if (t == p) return true;
			return false;
		}
		public Transform Find(string n)
		{
			var t = this;
			foreach (var part in n.Split('/'))
			{
				if (part.Length == 0) continue;
				Transform next = null;
				foreach (var c in t.m_Children) if (c.name == part) { next = c; break; }
				if ((t = next) == null) return null;
			}
			return t;
		}
		public Transform FindChild(string n) => Find(n);
		public void DetachChildren() { foreach (var c in m_Children.ToArray()) c.SetParent(null, true); }

		/// <summary>
		/// Every root gives 0 here, and SetSiblingIndex on a root does nothing; in Unity, root
		/// objects keep an order among the scene's roots that both calls use.
		/// </summary>
		public int GetSiblingIndex() => m_Parent != null ? m_Parent.m_Children.IndexOf(this) : 0;
		public void SetSiblingIndex(int index)
		{
			if (m_Parent == null) return;
			var list = m_Parent.m_Children;
			list.Remove(this);
			list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
		}
		public void SetAsFirstSibling() => SetSiblingIndex(0);
		public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

		public IEnumerator GetEnumerator() => m_Children.ToArray().GetEnumerator();
		internal IEnumerable<Transform> Walk()
		{
			yield return this;
			foreach (var c in m_Children.ToArray())
				foreach (var d in c.Walk()) yield return d;
		}
		/// <summary>
		/// hasChanged is a plain flag in this stub, and no change to position, rotation, scale or
		/// parent sets it; Unity sets it to true on any such change.
		/// </summary>
		public bool hasChanged { get; set; }
	}

	public sealed class RectTransform : Transform
	{
		public enum Axis { Horizontal = 0, Vertical = 1 }
		public enum Edge { Left = 0, Right = 1, Top = 2, Bottom = 3 }

		Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f), m_AnchorMax = new Vector2(0.5f, 0.5f);
		Vector2 m_AnchoredPosition, m_SizeDelta = new Vector2(100f, 100f), m_Pivot = new Vector2(0.5f, 0.5f);

		public Vector2 anchorMin { get => m_AnchorMin; set => m_AnchorMin = value; }
		public Vector2 anchorMax { get => m_AnchorMax; set => m_AnchorMax = value; }
		public Vector2 anchoredPosition { get => m_AnchoredPosition; set => m_AnchoredPosition = value; }
		public Vector3 anchoredPosition3D
		{
			get => new Vector3(m_AnchoredPosition.x, m_AnchoredPosition.y, m_LocalPosition.z);
			set { m_AnchoredPosition = value; m_LocalPosition.z = value.z; }
		}
		public Vector2 sizeDelta { get => m_SizeDelta; set => m_SizeDelta = value; }
		public Vector2 pivot { get => m_Pivot; set => m_Pivot = value; }

		public Vector2 offsetMin
		{
			get => m_AnchoredPosition - Vector2.Scale(m_SizeDelta, m_Pivot);
			set
			{
				var d = value - offsetMin;
				m_SizeDelta -= d;
				m_AnchoredPosition += Vector2.Scale(d, Vector2.one - m_Pivot);
			}
		}
		public Vector2 offsetMax
		{
			get => m_AnchoredPosition + Vector2.Scale(m_SizeDelta, Vector2.one - m_Pivot);
			set
			{
				var d = value - offsetMax;
				m_SizeDelta += d;
				m_AnchoredPosition += Vector2.Scale(d, m_Pivot);
			}
		}

		/// <summary>The rect in local space: its size from the anchors on the parent's rect plus sizeDelta, placed by the pivot.</summary>
		public Rect rect
		{
			get
			{
				var size = Vector2.Scale(ParentRect.size, m_AnchorMax - m_AnchorMin) + m_SizeDelta;
				return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
			}
		}

		Rect ParentRect => m_Parent is RectTransform prt ? prt.rect : new Rect(0, 0, 0, 0);

		/// <summary>Where anchoredPosition is measured from, in the parent's local space.</summary>
		Vector2 AnchorReference
		{
			get
			{
				var pr = ParentRect;
				var a = m_AnchorMin + Vector2.Scale(m_AnchorMax - m_AnchorMin, m_Pivot);
				return pr.position + Vector2.Scale(pr.size, a);
			}
		}

		internal override Vector3 GetLocalPosition()
		{
			var p = AnchorReference + m_AnchoredPosition;
			return new Vector3(p.x, p.y, m_LocalPosition.z);
		}
		internal override void SetLocalPosition(Vector3 v)
		{
			m_AnchoredPosition = (Vector2)v - AnchorReference;
			m_LocalPosition = v;
		}

		public void SetSizeWithCurrentAnchors(Axis axis, float size)
		{
			int i = (int)axis;
			var s = m_SizeDelta;
			float parentSize = i == 0 ? ParentRect.width : ParentRect.height;
			float span = i == 0 ? m_AnchorMax.x - m_AnchorMin.x : m_AnchorMax.y - m_AnchorMin.y;
			if (i == 0) s.x = size - parentSize * span; else s.y = size - parentSize * span;
			m_SizeDelta = s;
		}

		public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
		{
			bool horizontal = edge == Edge.Left || edge == Edge.Right;
			float anchor = edge == Edge.Right || edge == Edge.Top ? 1f : 0f;
			var aMin = m_AnchorMin; var aMax = m_AnchorMax; var ap = m_AnchoredPosition; var sd = m_SizeDelta;
			if (horizontal) { aMin.x = aMax.x = anchor; sd.x = size; ap.x = anchor == 0 ? inset + size * m_Pivot.x : -inset - size * (1 - m_Pivot.x); }
			else { aMin.y = aMax.y = anchor; sd.y = size; ap.y = anchor == 0 ? inset + size * m_Pivot.y : -inset - size * (1 - m_Pivot.y); }
			m_AnchorMin = aMin; m_AnchorMax = aMax; m_AnchoredPosition = ap; m_SizeDelta = sd;
		}

		/// <summary>Bottom-left, top-left, top-right, bottom-right, in world space.</summary>
		public void GetWorldCorners(Vector3[] corners)
		{
			GetLocalCorners(corners);
			for (int i = 0; i < 4; i++) corners[i] = TransformPoint(corners[i]);
		}
		public void GetLocalCorners(Vector3[] corners)
		{
			// The array is not checked here, so a null array or one shorter than four throws;
			// Unity logs an error and returns instead.
			var r = rect;
			corners[0] = new Vector3(r.xMin, r.yMin, 0);
			corners[1] = new Vector3(r.xMin, r.yMax, 0);
			corners[2] = new Vector3(r.xMax, r.yMax, 0);
			corners[3] = new Vector3(r.xMax, r.yMin, 0);
		}
	}
}
