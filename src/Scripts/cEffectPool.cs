/*
 * Keeps one pool of effect instances per effect type. Awake registers the pooler in Main, creates
 * an empty pool for each reference prefab's type, then fills each pool with copies of that prefab.
 * LoadTheme repeats the fill, first destroying whatever instances are sitting in the pools. Pop,
 * Push and Peek find the pool by the effect type cast to int, so a type with no pool throws. Each
 * cEffectPool is a stack of inactive instances under its own holder object, and it instantiates a
 * fresh one when empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class cEffectsPooling : MonoBehaviour {

    public List<cEffect>        m_PooledObjectReferences = new List<cEffect>();

    private Dictionary<int, cEffectPool>    m_PoolDictionary = new Dictionary<int, cEffectPool>(32);

    /// <summary>
    /// Only NONE has an explicit size, 0; every other type gets a pool count of 1.
    /// </summary>
    private Dictionary<GameEnums.eEffectType, int> m_PoolSizes = new Dictionary<GameEnums.eEffectType, int>() {
        {GameEnums.eEffectType.NONE, 0 },
    };

    private bool                m_bInitialised = false;

    private void Awake() {
        Main.EffectsPooling = this;
        InitialisePools();
        LoadTheme();
    }

    private void InitialisePools() {
        if (m_bInitialised)
            return;

        cEffectPool pool = null;
        GameEnums.eEffectType objectType = GameEnums.eEffectType.NONE;

        int referenceCount = m_PooledObjectReferences.Count;
        for (int i = 0; i < referenceCount; i++) {
            objectType = m_PooledObjectReferences[i].m_Type;
            // NOT_USED_01 references get no pool, and LoadTheme skips them the same way.
            if(objectType == GameEnums.eEffectType.NOT_USED_01) {
                continue;
            }
            pool = new cEffectPool();
            if (m_PoolSizes.ContainsKey(objectType)) {
                pool.m_nPoolCount = m_PoolSizes[objectType];
            }
            else {
                pool.m_nPoolCount = 1;
            }

            pool.Init(objectType, transform);
            // Two references sharing a type make Add throw here.
            m_PoolDictionary.Add((int)objectType, pool);
        }

        m_bInitialised = true;
    }

    public void LoadTheme() {
        if (m_bInitialised == false) {
            InitialisePools();
        }

        cEffectPool pool = null;
        GameEnums.eEffectType objectType = GameEnums.eEffectType.NONE;
        int referenceCount = m_PooledObjectReferences.Count;
        for (int i = 0; i < referenceCount; i++) {
            objectType = m_PooledObjectReferences[i].m_Type;
            if (objectType == GameEnums.eEffectType.NOT_USED_01) {
                continue;
            }
            // Only instances currently in the pool are destroyed; effects already handed out by
            // Pop stay alive and can still be pushed into the refilled pool.
            pool = m_PoolDictionary[(int)objectType];
            pool.DestroyPoolContents();
            GameObject prefab = m_PooledObjectReferences[i].gameObject;
            pool.Populate(prefab);
        }

    }

    public cEffect Pop(GameEnums.eEffectType type) {
        return m_PoolDictionary[(int)type].GetFromPool();
    }

    public void Push(cEffect obj) {
        // The pool is chosen from the effect's own type, so the instance goes back to the pool of
        // its type.
        m_PoolDictionary[(int)obj.m_Type].ReturnToPool(obj);
    }

    public cEffect Peek(GameEnums.eEffectType type) {
        // Leaves the instance in the pool and inactive; returns null when the pool is empty.
        return m_PoolDictionary[(int)type].PeekInPool();
    }
}

[System.Serializable]
public class cEffectPool {

    public GameEnums.eEffectType        m_PoolType;

    public GameObject                   m_Prefab;

    /// <summary>
    /// Number of instances Populate creates; it must be set before Init, which sizes the stack from
    /// it.
    /// </summary>
    public int                          m_nPoolCount;

    public Stack<cEffect>               m_Pool;

    private Transform                   m_Parent;

    private Vector3                     m_Position = new Vector3(0f, 0f, 0f);


    public void Init(GameEnums.eEffectType poolType, Transform parent) {
        m_PoolType = poolType;
        // Each pool gets its own holder object, named after the type, under the pooler's
        // transform.
        m_Parent = new GameObject(m_PoolType.ToString() + " Holder").transform;
        m_Parent.SetParent(parent);
        m_Pool = new Stack<cEffect>(m_nPoolCount);
    }

    public void Populate(GameObject prefab) {
        m_Prefab = prefab;
        for (int i = 0; i < m_nPoolCount; i++) {
            GameObject instance = MonoBehaviour.Instantiate(m_Prefab, m_Position, Quaternion.identity, m_Parent);
            cEffect effect = instance.GetComponent<cEffect>();
            ReturnToPool(effect);
        }
    }

    /// <summary>
    /// Pooled instances are reactivated; a freshly instantiated one is not pushed anywhere, so the
    /// pool only grows when such an instance is later returned.
    /// </summary>
    public cEffect GetFromPool() {
        cEffect obj;
        if (m_Pool.Count > 0) {
            obj = m_Pool.Pop();
            obj.gameObject.SetActive(true);
            return obj;
        }

        GameObject instance = MonoBehaviour.Instantiate(m_Prefab, m_Position, Quaternion.identity, m_Parent);
        cEffect effect = instance.GetComponent<cEffect>();

        return effect;
    }

    public void ReturnToPool(cEffect obj) {
        m_Pool.Push(obj);
        // Deactivated, reparented to the holder and moved to its local origin, ready for the next
        // GetFromPool.
        obj.gameObject.SetActive(false);
        obj.transform.SetParent(m_Parent);
        obj.transform.localPosition = m_Position;
    }

    public cEffect PeekInPool() {
        if (m_Pool.Count > 0) {
            return m_Pool.Peek();
        }
        return null;
    }

    public void DestroyPoolContents() {
        // Cleared first. The loop only runs while the stack is non-empty, so GetFromPool never
        // reaches its instantiate path here, and Destroy takes effect at the end of the frame.
        m_Prefab = null;
        while (m_Pool.Count > 0) {
            GameObject.Destroy(GetFromPool().gameObject);
        }
    }
}
