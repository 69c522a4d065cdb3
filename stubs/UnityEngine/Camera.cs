// Stand-in for UnityEngine (Unity engine): Camera (projection maths from its transform, orthographicSize or
// fieldOfView and the screen size; Render draws nothing) and RectTransformUtility.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

	public class Camera : Behaviour
	{
		internal static readonly List<Camera> s_Cameras = new List<Camera>();

		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		public Color backgroundColor { get; set; }
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public int cullingMask { get; set; } = -1;
		public float depth { get; set; }
		public bool allowHDR { get; set; }
		public bool allowMSAA { get; set; }

		/// <summary>The first enabled camera tagged MainCamera, else the first enabled camera.</summary>
		public static Camera main
		{
			// Unlike Unity, which gives null when no enabled camera is tagged MainCamera, this
			// falls back to the first enabled camera of any tag, so code that expects null with no
			// tagged camera gets a camera here.
			get
			{
				s_Cameras.RemoveAll(c => c.m_Destroyed);
				var live = s_Cameras.Where(c => c.isActiveAndEnabled).ToList();
				return live.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? live.FirstOrDefault();
			}
		}
		public static Camera[] allCameras => s_Cameras.Where(c => !c.m_Destroyed && c.isActiveAndEnabled).ToArray();
		public static int allCamerasCount => allCameras.Length;

		public int pixelWidth => Math.Max(1, (int)(Screen.width * rect.width));
		public int pixelHeight => Math.Max(1, (int)(Screen.height * rect.height));
		public Rect pixelRect => new Rect(Screen.width * rect.x, Screen.height * rect.y, pixelWidth, pixelHeight);
		public float aspect => (float)pixelWidth / pixelHeight;
		/// <summary>
		/// Not in Unity's Camera: the number of times Render has been called, which is all Render
		/// does in this stub.
		/// </summary>
		public int renderCount { get; private set; }

		/// <summary>Draws nothing: only counts the request.</summary>
		public void Render() => renderCount++;

		float HalfHeightAt(float z) => orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			var t = transform;
			var l = Quaternion.Inverse(t.rotation) * (p - t.position);
			float h = HalfHeightAt(l.z);
			if (h == 0) return new Vector3(0.5f, 0.5f, l.z);
			return new Vector3(l.x / (h * aspect * 2f) + 0.5f, l.y / (h * 2f) + 0.5f, l.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float h = HalfHeightAt(v.z);
			var l = new Vector3((v.x - 0.5f) * 2f * h * aspect, (v.y - 0.5f) * 2f * h, v.z);
			return transform.position + transform.rotation * l;
		}
		public Vector3 ViewportToScreenPoint(Vector3 v)
		{
			var r = pixelRect;
			return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
		}
		public Vector3 ScreenToViewportPoint(Vector3 s)
		{
			var r = pixelRect;
			return new Vector3((s.x - r.x) / r.width, (s.y - r.y) / r.height, s.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p) => ViewportToScreenPoint(WorldToViewportPoint(p));
		public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(ScreenToViewportPoint(s));

		internal override void OnEngineAdded() => s_Cameras.Add(this);
	}

	public static class RectTransformUtility
	{
		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint) => RectangleContainsScreenPoint(rect, screenPoint, null);
		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam) =>
			ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out var local) && rect.rect.Contains(local);

		/// <summary>With no camera the canvas is in screen pixels (overlay); with one, the point is cast through it onto the rect's plane.</summary>
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			localPoint = Vector2.zero;
			if (rect == null) return false;
			Vector3 world;
			if (cam == null) world = new Vector3(screenPoint.x, screenPoint.y, rect.position.z);
			else
			{
				var ct = cam.transform;
				var near = cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, cam.nearClipPlane));
				var dir = cam.orthographic ? ct.forward : (near - ct.position).normalized;
				var n = rect.forward;
				float den = Vector3.Dot(dir, n);
				if (Mathf.Abs(den) < 1e-6f) return false;
				world = near + dir * (Vector3.Dot(rect.position - near, n) / den);
			}
			localPoint = rect.InverseTransformPoint(world);
			return true;
		}

		public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
		{
			bool ok = ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out var local);
			worldPoint = ok ? rect.TransformPoint(local) : Vector3.zero;
			return ok;
		}

		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) =>
			cam == null ? new Vector2(worldPoint.x, worldPoint.y) : (Vector2)cam.WorldToScreenPoint(worldPoint);
	}
}
