/*
 * A component exposing a serialized list of GameObject references, empty at the start.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Examples
{
	public class cGameObjectList : MonoBehaviour
	{
		public List<GameObject> m_GameObjectList = new List<GameObject>();
	}
}
