/*
 * Holds a float range and an int range, marked MinMaxRange with arguments 0, 50, and 0.5 or 5.
 */
using UnityEngine;

public class cRangedFloats : MonoBehaviour
{
	[MinMaxRange(0, 50f, 0.5f)]
	public RangedFloat m_RangedFloat;

	[MinMaxRange(0, 50, 5)]
	public RangedInt m_RangedInt;

}
