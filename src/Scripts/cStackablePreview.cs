/*
 * Keeps a pool of inactive preview objects per stackable type under a holder object it creates.
 * Init must run before Populate, since it creates the holder and the stack. Populate
 * pre-instantiates m_nPoolCount copies. GetFromPool reactivates a pooled copy or instantiates a
 * new one when the pool is empty, and ReturnToPool deactivates a copy and re-parents it.
 * cStackablePreview itself only carries a type and a shape theme reference.
 */
using System.Collections.Generic;
using UnityEngine;

using Random = UnityEngine.Random;

[System.Serializable]
public class cStackablePreviewPool
{
    public GameEnums.eStackableType m_PoolType;

    public GameObject m_Prefab;

    public int m_nPoolCount;

    public Stack<cStackablePreview> m_Pool;

    private Transform m_Parent;

    private Vector3 m_Position = new Vector3();

    public void Init(GameEnums.eStackableType poolType, Transform parent)
    {
        m_PoolType = poolType;
        m_Parent = new GameObject(m_PoolType + " Preview Holder").transform;
        m_Parent.SetParent(parent);
        m_Pool = new Stack<cStackablePreview>(m_nPoolCount);
    }

    public void Populate(GameObject prefab)
    {
        m_Prefab = prefab;

        // Add the initial quantity of objects
        for (int a = 0; a < m_nPoolCount; a++)
        {
            GameObject obj = Object.Instantiate(m_Prefab, m_Position, m_Prefab.transform.rotation, m_Parent);

            cStackablePreview poolObj = obj.GetComponent<cStackablePreview>();

            ReturnToPool(poolObj);
        }
    }

    public cStackablePreview GetFromPool()
    {
        cStackablePreview obj;

        // Pop an object from the stack
        if (m_Pool.Count > 0)
        {
            obj = m_Pool.Pop();

            obj.gameObject.SetActive(true);

            return obj;
        }

        // Create an extra object
        GameObject newObj = Object.Instantiate(m_Prefab, m_Position, Quaternion.identity, m_Parent);
        cStackablePreview poolObj = newObj.GetComponent<cStackablePreview>();

        return poolObj;
    }

    public void ReturnToPool(cStackablePreview obj)
    {
        m_Pool.Push(obj);

        obj.gameObject.SetActive(false);

        obj.transform.SetParent(m_Parent);
        obj.transform.localPosition = m_Position;
    }

    public cStackablePreview PeekInPool()
    {
        if (m_Pool.Count > 0)
            return m_Pool.Peek();

        return null;
    }

    public void DestroyPoolContents()
    {
        m_Prefab = null;

        // Each object is popped, and so reactivated, before being destroyed. The loop stops when
        // the stack is empty, so the instantiate branch is never reached.
        while (m_Pool.Count > 0)
            Object.Destroy(GetFromPool().gameObject);
    }
}

public class cStackablePreview : MonoBehaviour
{
    public GameEnums.eStackableType m_StackableType;

    public cShapeTheme m_ShapeTheme;
}
