/*
 * Holds inactive copies of one stackable prefab on a stack, parented under a holder object that
 * Init creates. Init must run after m_nPoolCount is set and before Populate, which instantiates
 * that many copies and passes each through ReturnToPool. GetFromPool pops and reactivates an
 * instance, or instantiates a fresh one when the stack is empty.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class cStackablePool {

	public GameEnums.eStackableType     m_PoolType;

	public GameObject       			m_Prefab;

	public int              			m_nPoolCount;

	public Stack<cStackable> 			m_Pool;

	private Transform 					m_Parent;

	private Vector3         			m_Position = new Vector3(0f, 0f, 0f);


	public void Init(GameEnums.eStackableType poolType, Transform parent) {
		m_PoolType = poolType;
		m_Parent = 	new GameObject(m_PoolType.ToString() + " Holder").transform;
		m_Parent.SetParent(parent);
		m_Pool = new Stack<cStackable>(m_nPoolCount);
	}

	public void Populate(GameObject prefab) {
		m_Prefab = prefab;
		for (int i = 0; i < m_nPoolCount; i++) {
			GameObject instance = MonoBehaviour.Instantiate(m_Prefab, m_Position, Quaternion.identity, m_Parent);
			cStackable stackable = instance.GetComponent<cStackable>();
			ReturnToPool(stackable);
		}
	}

	public cStackable GetFromPool() {
		cStackable obj;
		// An empty pool falls through to a new instance, which joins the pool only once it is
		// returned.
		if (m_Pool.Count > 0) {
			obj = m_Pool.Pop();
			obj.gameObject.SetActive(true);
			return obj;
		}

		GameObject instance = MonoBehaviour.Instantiate(m_Prefab, m_Position, Quaternion.identity, m_Parent);
		cStackable stackable = instance.GetComponent<cStackable>();

		return stackable;
	}

	public void ReturnToPool(cStackable obj) {
		m_Pool.Push(obj);
		obj.gameObject.SetActive(false);
		obj.transform.SetParent(m_Parent);
		// Resets to the holder's origin so the next user starts from a known place.
		obj.transform.localPosition = m_Position;
	}

	public cStackable PeekInPool() {
		if (m_Pool.Count > 0) {
			return m_Pool.Peek();
		}
		return null;
	}

    public void DestroyPoolContents() {
        // The prefab is cleared first; the loop stops at an empty stack, so GetFromPool never
        // instantiates here.
        m_Prefab = null;
        while(m_Pool.Count > 0) {
            GameObject.Destroy(GetFromPool().gameObject);
        }
    }
}
