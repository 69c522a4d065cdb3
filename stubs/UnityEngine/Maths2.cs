// Stand-in for UnityEngine (Unity engine): AnimationCurve and Keyframe — real evaluation (cubic Hermite between keys
// with their in/out tangents, clamped before the first and after the last key, stepped for infinite tangents).
// Data form: { "keys": [ { "time", "value", "inTangent", "outTangent" }, ... ] }.
using System;
using Newtonsoft.Json;

namespace UnityEngine
{
	[Serializable, JsonObject(MemberSerialization.Fields)]
	public struct Keyframe
	{
		public float time, value, inTangent, outTangent;
		public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = 0f; outTangent = 0f; }
		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
		}
	}

	[Serializable, JsonObject(MemberSerialization.Fields)]
	public class AnimationCurve
	{
		public Keyframe[] keys = new Keyframe[0];

		public AnimationCurve() { }
		public AnimationCurve(params Keyframe[] keys) { this.keys = Sorted(keys ?? new Keyframe[0]); }

		public int length => keys == null ? 0 : keys.Length;
		public Keyframe this[int index] => keys[index];

		public static AnimationCurve Constant(float timeStart, float timeEnd, float value) => Linear(timeStart, value, timeEnd, value);
		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
			float t = (valueEnd - valueStart) / (timeEnd - timeStart);
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, t), new Keyframe(timeEnd, valueEnd, t, 0f));
		}
		public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
		}

		public int AddKey(float time, float value) => AddKey(new Keyframe(time, value));
		public int AddKey(Keyframe key)
		{
			Keyframe[] k = keys ?? new Keyframe[0];
			foreach (Keyframe e in k) if (e.time == key.time) return -1;
			Array.Resize(ref k, k.Length + 1);
			k[k.Length - 1] = key;
			keys = Sorted(k);
			return Array.IndexOf(keys, key);
		}
		public void RemoveKey(int index)
		{
			var l = new System.Collections.Generic.List<Keyframe>(keys);
			l.RemoveAt(index);
			keys = l.ToArray();
		}

		public float Evaluate(float time)
		{
			Keyframe[] k = keys;
			if (k == null || k.Length == 0) return 0f;
			// Outside the keys the value is always held at the end key in this stub; Unity's
			// AnimationCurve applies its preWrapMode and postWrapMode, such as Loop or PingPong,
			// which this stub does not have.
			if (time <= k[0].time || k.Length == 1) return k[0].value;
			if (time >= k[k.Length - 1].time) return k[k.Length - 1].value;
			int i = 1;
			while (i < k.Length - 1 && k[i].time < time) i++;
			Keyframe a = k[i - 1], b = k[i];
			float dt = b.time - a.time;
			if (dt <= 0f) return b.value;
			if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
			float t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
			float h00 = 2f * t3 - 3f * t2 + 1f, h10 = t3 - 2f * t2 + t, h01 = -2f * t3 + 3f * t2, h11 = t3 - t2;
			return h00 * a.value + h10 * dt * a.outTangent + h01 * b.value + h11 * dt * b.inTangent;
		}

		static Keyframe[] Sorted(Keyframe[] k)
		{
			Keyframe[] c = (Keyframe[])k.Clone();
			Array.Sort(c, (p, q) => p.time.CompareTo(q.time));
			return c;
		}
	}
}
