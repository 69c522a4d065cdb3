/*
 * Serializable min/max pairs for float and int values, with helpers to pick a random value or
 * interpolate within the range.
 */
using System;
using UnityEngine;

[Serializable]
public struct RangedFloat
{
	public float		minValue;
	public float		maxValue;

	public RangedFloat(float min, float max)
	{
		// The constructor orders its arguments, but fields set directly or in the Inspector are
		// not reordered.
		this.minValue = Math.Min(min, max);
		this.maxValue = Math.Max(min, max);
	}

	public float Random() {
		return UnityEngine.Random.Range(minValue, maxValue);
	}

	public float Lerp(float t) {
		// Clamps t to 0..1; the LerpUnclamped variant below extrapolates instead.
		return Mathf.Lerp(minValue, maxValue, t);
	}

	public float LerpUnclamped(float t) {
		return Mathf.LerpUnclamped(minValue, maxValue, t);
	}

	public float SmoothStep(float t) {
		return Mathf.SmoothStep(minValue, maxValue, t);
	}
}

[Serializable]
public struct RangedInt
{
	public int		minValue;
	public int		maxValue;
	
	public RangedInt(int min, int max)
	{
		this.minValue = Math.Min(min, max);
		this.maxValue = Math.Max(min, max);
	}

	public int Random(bool maxInclusive = false) {
		// Unity's integer Range excludes the upper bound, so adding 1 makes it inclusive: for
		// 1..6, false yields 1–5 and true yields 1–6.
		int maxValue = this.maxValue + (maxInclusive ? 1 : 0);
		return UnityEngine.Random.Range(minValue, maxValue);
	}
}
