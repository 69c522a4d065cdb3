/*
 * A component exposing a serialized list of cSerializedObject entries, empty at the start.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Examples
{
	public class cSerializedObjectList : MonoBehaviour
	{
		public List<cSerializedObject> m_SerializedObjectList = new List<cSerializedObject>();
	}
}
