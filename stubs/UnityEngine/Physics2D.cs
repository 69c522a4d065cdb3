// Stand-in for UnityEngine (Unity engine, 2D physics): plain axis-aligned-box physics. Dynamic bodies fall
// under Physics2D.gravity x gravityScale, integrate forces with drag, stop on top of (or against) other
// colliders, get OnCollisionEnter2D on first contact, slide with friction and fall asleep once at rest.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }
	public enum ForceMode2D { Force = 0, Impulse = 1 }
	[Flags]
	public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezePosition = 3, FreezeRotation = 4, FreezeAll = 7 }

	public class PhysicsMaterial2D : Object
	{
		public float friction { get; set; } = 0.4f;
		public float bounciness { get; set; }
		public PhysicsMaterial2D() { }
		public PhysicsMaterial2D(string name) { this.name = name; }
	}

	public class Collision2D
	{
		public Collider2D collider { get; internal set; }
		public Collider2D otherCollider { get; internal set; }
		public Rigidbody2D rigidbody { get; internal set; }
		public Rigidbody2D otherRigidbody { get; internal set; }
		public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : collider?.gameObject;
		public Transform transform => gameObject?.transform;
		public Vector2 relativeVelocity { get; internal set; }
		public bool enabled => true;
		/// <summary>
		/// This is fixed at one here, whereas Unity counts the actual contact points of the
		/// collision, often two where flat box faces touch.
		/// </summary>
		public int contactCount => 1;
	}

	public static class Physics2D
	{
		public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);
		internal static readonly List<Rigidbody2D> s_Bodies = new List<Rigidbody2D>();
		internal static readonly List<Collider2D> s_Colliders = new List<Collider2D>();
		static HashSet<(Collider2D, Collider2D)> s_Contacts = new HashSet<(Collider2D, Collider2D)>();

		internal const float Touch = 0.005f, Slop = 0.001f, LinearSleep = 0.01f, AngularSleep = 2f, TimeToSleep = 0.5f;

		internal static void Reset()
		{
			gravity = new Vector2(0f, -9.81f);
			s_Bodies.Clear(); s_Colliders.Clear(); s_Contacts.Clear();
		}

		internal static void Simulate(float dt)
		{
			s_Bodies.RemoveAll(b => b.m_Destroyed);
			s_Colliders.RemoveAll(c => c.m_Destroyed);
			// Trigger colliders are left out of both movement and contacts, so no
			// OnTriggerEnter2D, OnTriggerStay2D or OnTriggerExit2D comes from here, unlike Unity,
			// which sends those for triggers.
			var cols = s_Colliders.Where(c => c.enabled && !c.isTrigger && c.gameObject.activeInHierarchy).ToList();
			foreach (var rb in s_Bodies.ToArray())
				if (!rb.m_Destroyed && rb.simulated && rb.gameObject.activeInHierarchy) rb.Step(dt, cols);

			// contacts: touching pairs where at least one side is a dynamic body
			var now = new HashSet<(Collider2D, Collider2D)>();
			var boxes = cols.Select(c => { c.Aabb(out var mn, out var mx); return (c, mn, mx, rb: c.attachedRigidbody); }).ToList();
			for (int i = 0; i < boxes.Count; i++)
				for (int j = i + 1; j < boxes.Count; j++)
				{
					var a = boxes[i]; var b = boxes[j];
					if (a.rb == b.rb && a.rb != null) continue;
					if (!IsDynamic(a.rb) && !IsDynamic(b.rb)) continue;
					bool ox = Overlap(a.mn.x, a.mx.x, b.mn.x, b.mx.x, Slop), oy = Overlap(a.mn.y, a.mx.y, b.mn.y, b.mx.y, Slop);
					bool nx = Overlap(a.mn.x, a.mx.x, b.mn.x, b.mx.x, -Touch), ny = Overlap(a.mn.y, a.mx.y, b.mn.y, b.mx.y, -Touch);
					if ((ox && ny) || (oy && nx))
						now.Add(a.c.GetInstanceID() < b.c.GetInstanceID() ? (a.c, b.c) : (b.c, a.c));
				}
			// Only pairs that are new since the previous step get a message, and only
			// OnCollisionEnter2D, whereas Unity also sends OnCollisionStay2D while a pair keeps
			// touching and OnCollisionExit2D when it parts.
			var old = s_Contacts;
			s_Contacts = now;
			foreach (var pair in now)
				if (!old.Contains(pair))
				{
					Send(pair.Item1, pair.Item2);
					Send(pair.Item2, pair.Item1);
				}
		}

		static bool IsDynamic(Rigidbody2D rb) => rb != null && rb.bodyType == RigidbodyType2D.Dynamic;

		/// <summary>Ranges overlap by more than margin (a negative margin accepts a gap of that size).</summary>
		internal static bool Overlap(float amin, float amax, float bmin, float bmax, float margin) =>
			amin < bmax - margin && bmin < amax - margin;

		static void Send(Collider2D self, Collider2D other)
		{
			if (self.m_Destroyed || other.m_Destroyed) return;
			Rigidbody2D rb = self.attachedRigidbody, orb = other.attachedRigidbody;
			var c = new Collision2D
			{
				collider = other, otherCollider = self, rigidbody = orb, otherRigidbody = rb,
				relativeVelocity = (orb != null ? orb.velocity : Vector2.zero) - (rb != null ? rb.velocity : Vector2.zero),
			};
			var targets = new List<GameObject> { self.gameObject };
			if (rb != null && rb.gameObject != self.gameObject) targets.Add(rb.gameObject);
			foreach (var go in targets)
				foreach (var comp in go.m_Components.ToArray())
					if (comp is MonoBehaviour && !comp.m_Destroyed && comp.m_Awoken)
						Engine.Call(comp, Messages.Of(comp.GetType()).OnCollisionEnter2D, c, true);
		}
	}

	public sealed class Rigidbody2D : Component
	{
		Vector2 m_Velocity, m_Force;
		float m_AngularVelocity, m_Torque, m_SleepTime;
		bool m_Sleeping, m_HasMove;
		Vector2 m_MoveTarget;
		RigidbodyType2D m_BodyType;

		public RigidbodyType2D bodyType { get => m_BodyType; set { m_BodyType = value; WakeUp(); } }
		public bool isKinematic { get => m_BodyType == RigidbodyType2D.Kinematic; set => bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
		public bool simulated { get; set; } = true;
		public float gravityScale { get; set; } = 1f;
		public float drag { get; set; }
		public float angularDrag { get; set; } = 0.05f;
		public float mass { get; set; } = 1f;
		public Vector2 centerOfMass { get; set; }
		public Vector2 worldCenterOfMass => transform.TransformPoint(centerOfMass);
		/// <summary>
		/// This is fixed to the mass here, whereas Unity derives inertia from the shapes of the
		/// attached colliders together with the mass.
		/// </summary>
		public float inertia => mass;
		public RigidbodyConstraints2D constraints { get; set; }
		public bool freezeRotation { get => (constraints & RigidbodyConstraints2D.FreezeRotation) != 0; set => constraints = value ? constraints | RigidbodyConstraints2D.FreezeRotation : constraints & ~RigidbodyConstraints2D.FreezeRotation; }
		public PhysicsMaterial2D sharedMaterial { get; set; }

		public Vector2 velocity { get => m_Velocity; set { m_Velocity = value; if (value.sqrMagnitude > 0) WakeUp(); } }
		public float angularVelocity { get => m_AngularVelocity; set { m_AngularVelocity = value; if (value != 0) WakeUp(); } }
		public Vector2 position { get => transform.position; set => transform.position = new Vector3(value.x, value.y, transform.position.z); }
		public float rotation { get => transform.eulerAngles.z; set => transform.rotation = Quaternion.Euler(0, 0, value); }

		public void MovePosition(Vector2 p) { m_MoveTarget = p; m_HasMove = true; WakeUp(); }
		/// <summary>
		/// The rotation is applied at once in this stub, whereas Unity applies MoveRotation during
		/// the next physics update.
		/// </summary>
		public void MoveRotation(float angle) => rotation = angle;
		public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
		{
			if (force.sqrMagnitude == 0f || m_BodyType != RigidbodyType2D.Dynamic) return;
			if (mode == ForceMode2D.Impulse) m_Velocity += force / mass; else m_Force += force;
			WakeUp();
		}
		public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force)
		{
			if (torque == 0f || m_BodyType != RigidbodyType2D.Dynamic) return;
			if (mode == ForceMode2D.Impulse) m_AngularVelocity += torque / inertia; else m_Torque += torque;
			WakeUp();
		}
		public void WakeUp() { m_Sleeping = false; m_SleepTime = 0f; }
		public void Sleep() { m_Sleeping = true; m_Velocity = Vector2.zero; m_AngularVelocity = 0f; }
		public bool IsSleeping() => m_Sleeping;
		public bool IsAwake() => !m_Sleeping;

		internal override void OnEngineAdded() => Physics2D.s_Bodies.Add(this);

		internal void Step(float dt, List<Collider2D> all)
		{
			var t = transform;
			if (m_HasMove)
			{
				m_HasMove = false;
				position = m_MoveTarget;
				if (m_BodyType != RigidbodyType2D.Dynamic) return;
			}
			if (m_BodyType == RigidbodyType2D.Static) return;
			if (m_BodyType == RigidbodyType2D.Kinematic)
			{
				if (m_Velocity.sqrMagnitude > 0) position += m_Velocity * dt;
				if (m_AngularVelocity != 0) rotation += m_AngularVelocity * dt;
				return;
			}
			var own = all.Where(c => c.attachedRigidbody == this).ToList();
			var others = all.Where(c => c.attachedRigidbody != this).ToList();
			if (m_Sleeping)
			{
				if (Physics2D.gravity.sqrMagnitude * gravityScale == 0f || Supported(own, others)) return;
				WakeUp();
			}
			var g = Physics2D.gravity * gravityScale;
			m_Velocity += (g + m_Force / mass) * dt;
			m_AngularVelocity += m_Torque / inertia * dt * Mathf.Rad2Deg;
			m_Force = Vector2.zero; m_Torque = 0f;
			m_Velocity *= 1f / (1f + dt * drag);
			m_AngularVelocity *= 1f / (1f + dt * angularDrag);
			if ((constraints & RigidbodyConstraints2D.FreezePositionX) != 0) m_Velocity.x = 0;
			if ((constraints & RigidbodyConstraints2D.FreezePositionY) != 0) m_Velocity.y = 0;
			if ((constraints & RigidbodyConstraints2D.FreezeRotation) != 0) m_AngularVelocity = 0;

			Vector2 mn = Vector2.zero, mx = Vector2.zero;
			bool box = Union(own, ref mn, ref mx);
			var delta = m_Velocity * dt;
			Collider2D ground = null, hit;
			if (box && delta.x != 0f && (hit = Sweep(0, ref delta.x, mn, mx, others)) != null) m_Velocity.x *= -Bounce(own, hit);
			mn.x += delta.x; mx.x += delta.x;
			if (box && delta.y != 0f && (hit = Sweep(1, ref delta.y, mn, mx, others)) != null)
			{
				if (m_Velocity.y < 0) ground = hit;
				m_Velocity.y *= -Bounce(own, hit);
			}
			t.position += new Vector3(delta.x, delta.y, 0f);
			if (ground != null)
			{
				float mu = Mathf.Sqrt(Friction(own) * Friction(ground)), dec = mu * Mathf.Abs(g.y) * dt;
				m_Velocity.x = Mathf.Abs(m_Velocity.x) <= dec ? 0f : m_Velocity.x - Mathf.Sign(m_Velocity.x) * dec;
				m_AngularVelocity *= Mathf.Max(0f, 1f - mu * dt * 10f);
			}
			if (m_AngularVelocity != 0f) rotation += m_AngularVelocity * dt;

			if (m_Velocity.magnitude < Physics2D.LinearSleep && Mathf.Abs(m_AngularVelocity) < Physics2D.AngularSleep)
			{
				m_SleepTime += dt;
				if (m_SleepTime >= Physics2D.TimeToSleep) Sleep();
			}
			else m_SleepTime = 0f;
		}

		static bool Union(List<Collider2D> own, ref Vector2 mn, ref Vector2 mx)
		{
			for (int i = 0; i < own.Count; i++)
			{
				own[i].Aabb(out var a, out var b);
				if (i == 0) { mn = a; mx = b; } else { mn = Vector2.Min(mn, a); mx = Vector2.Max(mx, b); }
			}
			return own.Count > 0;
		}

		/// <summary>Shortens the move along one axis to the first collider in the way; returns it.</summary>
		static Collider2D Sweep(int axis, ref float d, Vector2 mn, Vector2 mx, List<Collider2D> others)
		{
			Collider2D first = null;
			int o = 1 - axis;
			foreach (var c in others)
			{
				c.Aabb(out var cmn, out var cmx);
				if (!Physics2D.Overlap(A(mn, o), A(mx, o), A(cmn, o), A(cmx, o), Physics2D.Slop)) continue;
				if (d < 0 && A(cmx, axis) <= A(mn, axis) + Physics2D.Touch && A(cmx, axis) > A(mn, axis) + d)
				{ d = Mathf.Min(0f, A(cmx, axis) - A(mn, axis)); first = c; }
				else if (d > 0 && A(cmn, axis) >= A(mx, axis) - Physics2D.Touch && A(cmn, axis) < A(mx, axis) + d)
				{ d = Mathf.Max(0f, A(cmn, axis) - A(mx, axis)); first = c; }
			}
			return first;
		}

		static float A(Vector2 v, int axis) => axis == 0 ? v.x : v.y;

		bool Supported(List<Collider2D> own, List<Collider2D> others)
		{
			Vector2 mn = Vector2.zero, mx = Vector2.zero;
			if (!Union(own, ref mn, ref mx)) return false;
			float d = -Physics2D.Touch * 2f;
			return Sweep(1, ref d, mn, mx, others) != null;
		}

		float Friction(List<Collider2D> own) => own.Count > 0 ? Friction(own[0]) : sharedMaterial?.friction ?? 0.4f;
		static float Friction(Collider2D c) => c.sharedMaterial != null ? c.sharedMaterial.friction : c.attachedRigidbody?.sharedMaterial?.friction ?? 0.4f;
		static float Bounce(List<Collider2D> own, Collider2D other)
		{
			float b = other.sharedMaterial?.bounciness ?? other.attachedRigidbody?.sharedMaterial?.bounciness ?? 0f;
			foreach (var c in own) b = Mathf.Max(b, c.sharedMaterial?.bounciness ?? c.attachedRigidbody?.sharedMaterial?.bounciness ?? 0f);
			return b;
		}
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger { get; set; }
		public PhysicsMaterial2D sharedMaterial { get; set; }
		public Vector2 offset { get; set; }
		public float density { get; set; } = 1f;
		public bool usedByEffector { get; set; }

		public Rigidbody2D attachedRigidbody
		{
			get
			{
				for (var t = transform; t != null; t = t.m_Parent)
					foreach (var c in t.m_GameObject.m_Components)
						if (c is Rigidbody2D rb && !rb.m_Destroyed) return rb;
				return null;
			}
		}

		/// <summary>World-space axis-aligned bounds (z from the transform, no depth).</summary>
		public Bounds bounds
		{
			get
			{
				Aabb(out var mn, out var mx);
				return new Bounds(new Vector3((mn.x + mx.x) * 0.5f, (mn.y + mx.y) * 0.5f, transform.position.z), new Vector3(mx.x - mn.x, mx.y - mn.y, 0f));
			}
		}

		public bool OverlapPoint(Vector2 point)
		{
			Aabb(out var mn, out var mx);
			return point.x >= mn.x && point.x <= mx.x && point.y >= mn.y && point.y <= mx.y;
		}

		internal virtual Vector2 LocalSize => Vector2.zero;

		/// <summary>
		/// Every shape, rotated or not, reduces to the axis-aligned box around its four transformed
		/// corners, and bounds, OverlapPoint and collisions all use that box, whereas Unity tests
		/// the actual rotated shape.
		/// </summary>
		internal void Aabb(out Vector2 mn, out Vector2 mx)
		{
			var h = LocalSize * 0.5f;
			var t = transform;
			mn = mx = t.TransformPoint(offset - h);
			for (int i = 1; i < 4; i++)
			{
				Vector2 p = t.TransformPoint(offset + new Vector2((i & 1) != 0 ? h.x : -h.x, (i & 2) != 0 ? h.y : -h.y));
				mn = Vector2.Min(mn, p); mx = Vector2.Max(mx, p);
			}
		}

		internal override void OnEngineAdded() => Physics2D.s_Colliders.Add(this);
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;
		public float edgeRadius { get; set; }
		public bool autoTiling { get; set; }
		internal override Vector2 LocalSize => size + Vector2.one * (2f * edgeRadius);
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius { get; set; } = 0.5f;
		/// <summary>
		/// A circle collides as a square whose side is twice the radius here, unlike Unity, which
		/// treats it as a circle.
		/// </summary>
		internal override Vector2 LocalSize => Vector2.one * (2f * radius);
	}
}
