/*
 * A serializable data holder for an integer, a float and a GameObject reference.
 */
using UnityEngine;
using System;

namespace Examples
{
	[Serializable]
	public class cSerializedObject
	{
		public int m_Integer;
		public float m_FloatintPoint;

		public GameObject m_GameObject;

	}
}
