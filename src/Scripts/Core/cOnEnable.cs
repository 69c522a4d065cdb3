/*
 * Each time this component is enabled, it activates one list of GameObjects and then deactivates
 * another.
 */
using UnityEngine;
using System.Collections.Generic;

public class cOnEnable : MonoBehaviour
{
	public List<GameObject>	m_EnableObjects = new List<GameObject>();
	public List<GameObject>	m_DisableObjects = new List<GameObject>();
	
    void OnEnable ()
	{
		for (int i = 0; i < m_EnableObjects.Count; ++i)
		{
			m_EnableObjects[i].SetActive(true);
		}
		
		// The disable list runs second, so an object listed in both ends up inactive.
		for (int i = 0; i < m_DisableObjects.Count; ++i)
		{
			m_DisableObjects[i].SetActive(false);
		}
	}
}
