/*
 * Keeps pools of stackable instances and of stackable preview instances, one pool per stackable
 * type in each. Awake registers the pooler in Main, creates empty pools from the two reference
 * prefab lists, then fills them. LoadTheme destroys the instances sitting in the pools and refills
 * them from the reference prefabs. Pop, PopPreview, Push, PushPreview and Peek look up by the type
 * cast to int, so a type with no pool throws. Pushing a stackable despawns it before it is pooled,
 * while previews are pooled as they are.
 */
using UnityEngine;
using System.Collections.Generic;

public class cPooling : MonoBehaviour {

	public List<cStackable>     			m_PooledObjectReferences = new List<cStackable>();

	public List<cStackablePreview>     		m_PooledPreviewReferences = new List<cStackablePreview>();

	private Dictionary<int, cStackablePool> m_PoolDictionary = new Dictionary<int, cStackablePool>(32);

	private Dictionary<int, cStackablePreviewPool> m_PreviewPoolDictionary = new Dictionary<int, cStackablePreviewPool>(32);

	/// <summary>
	/// Only NONE has an explicit size, 0; every other type gets a pool count of 1.
	/// </summary>
	private Dictionary<GameEnums.eStackableType, int> m_PoolSizes = new Dictionary<GameEnums.eStackableType, int>() {
		{GameEnums.eStackableType.NONE, 0 },
	};

	private bool 								m_bInitialised = false;

	private void Awake() {
		Main.Pooling = this;
		InitialisePools();
        LoadTheme();
	}

	private void InitialisePools() {
		if (m_bInitialised)
			return;

		cStackablePool pool = null;
        GameEnums.eStackableType objectType = GameEnums.eStackableType.NONE;

		int referenceCount = m_PooledObjectReferences.Count;
        for (int i = 0; i < referenceCount; i++) {
            // Stackable references are not filtered, so a CHECKPOINT stackable gets a pool here
            // even though the preview loop skips that type.
            objectType = m_PooledObjectReferences[i].m_StackableType;
            pool = new cStackablePool();
			if (m_PoolSizes.ContainsKey(objectType)) {
				pool.m_nPoolCount = m_PoolSizes[objectType];
			}
			else {
				pool.m_nPoolCount = 1;
			}

			pool.Init(objectType, transform);
			// A duplicate type among the references makes Add throw.
			m_PoolDictionary.Add((int)objectType, pool);
		}

        referenceCount = m_PooledPreviewReferences.Count;
        for (int i = 0; i < referenceCount; i++) {
            objectType = m_PooledPreviewReferences[i].m_StackableType;
			// CHECKPOINT previews get no pool, so PopPreview and PushPreview throw for that type.
			if(objectType == GameEnums.eStackableType.CHECKPOINT) {
				continue;
			}
            cStackablePreviewPool previewPool = new cStackablePreviewPool();
            if (m_PoolSizes.ContainsKey(objectType)) {
                previewPool.m_nPoolCount = m_PoolSizes[objectType];
            }
            else {
                previewPool.m_nPoolCount = 1;
            }

            previewPool.Init(objectType, transform);
            m_PreviewPoolDictionary.Add((int)objectType, previewPool);
        }

        m_bInitialised = true;
	}

    public void LoadTheme() {
        if (m_bInitialised == false) {
            InitialisePools();
        }

        GameEnums.eStackableType objectType = GameEnums.eStackableType.NONE;

        cStackablePool pool = null;
		int referenceCount = m_PooledObjectReferences.Count;
		for(int i = 0; i < referenceCount; i++) {
            objectType = m_PooledObjectReferences[i].m_StackableType;
            pool = m_PoolDictionary[(int)objectType];
            // Only pooled instances are destroyed; stackables already in play remain and can still
            // be pushed into the refilled pool.
            pool.DestroyPoolContents();
            GameObject prefab = m_PooledObjectReferences[i].gameObject;
            pool.Populate(prefab);
        }

        referenceCount = m_PooledPreviewReferences.Count;
        for (int i = 0; i < referenceCount; i++) {
            cStackablePreviewPool previewPool;
            objectType = m_PooledPreviewReferences[i].m_StackableType;
			if(objectType == GameEnums.eStackableType.CHECKPOINT) {
				continue;
			}

            previewPool = m_PreviewPoolDictionary[(int)objectType];
            previewPool.DestroyPoolContents();
            GameObject prefab = m_PooledPreviewReferences[i].gameObject;
            previewPool.Populate(prefab);
        }

    }

	public cStackable Pop(GameEnums.eStackableType type) {
		return m_PoolDictionary[(int)type].GetFromPool();
	}

    public cStackablePreview PopPreview(GameEnums.eStackableType type) {
        return m_PreviewPoolDictionary[(int)type].GetFromPool();
    }

    public void Push(cStackable obj) {
        // Despawn runs before ReturnToPool deactivates and reparents the object.
        obj.Despawn();
        m_PoolDictionary[(int)obj.m_StackableType].ReturnToPool(obj);
	}

    public void PushPreview(cStackablePreview obj) {
        m_PreviewPoolDictionary[(int)obj.m_StackableType].ReturnToPool(obj);
    }

    public cStackable Peek(GameEnums.eStackableType type) {
		return m_PoolDictionary[(int)type].PeekInPool();
	}

}
