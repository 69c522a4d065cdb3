using UnityEngine;
using System;

public class MinMaxRangeAttribute : Attribute
{
	//Attribute used to make a float or int variable in a script be restricted to a specific min and max range and increment/decrement by a certain increment the UI slider has moved.
	//Usage:
	//[MinMaxRange(0, 1000)]
	//public int RangedValue;
	
	public float Min { get; private set; }
	public float Max { get; private set; }
	public float Increment { get; private set; }
	
	public MinMaxRangeAttribute(float min, float max, float increment = 0.1f)
	{
		// Reversed bounds are swapped, so Min is never greater than Max.
		this.Min = Mathf.Min(min, max);
		this.Max = Mathf.Max(min, max);
		this.Increment = increment;
	}
	/// <summary>
	/// Integer literals pick this overload and get a step of 1.
	/// </summary>
	public MinMaxRangeAttribute(int min, int max, int increment = 1)
	{
		this.Min = Mathf.Min(min, max);
		this.Max = Mathf.Max(min, max);
		this.Increment = increment;
	}
}
