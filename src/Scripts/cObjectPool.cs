/*
 * A list-based pool of prefab copies in which "free" means inactive in the hierarchy and "used"
 * means active. Callers take a copy from GetFree and activate it, walk the active copies with
 * GetNextUsed, and return all copies with Restart; the pool itself never spawns extra copies.
 * Static helpers handle layer setting, recursive child lookup and snapped random rotations.
 */
using UnityEngine;
using System.Collections.Generic;
//-------------------------------------------------------------------------------------------//
// ObjectPool
// This class is a leaner ObjectPool, lacking an update function that does everything for you.
// Use this class for greater control.
//-------------------------------------------------------------------------------------------//
public class cObjectPool {    
	public enum eAxis
	{
		X,
		Y,
		Z		
	}
	
	protected GameObject 		m_Prefab;
	protected List<GameObject> 	m_Pool = new List<GameObject>();

    public cObjectPool()
    {

    }
	public cObjectPool(Transform parent, GameObject Prefab, int Copies) {
		m_Prefab = Prefab; 
	
		// Create pool of objects
		for(int i = 0; i < Copies; i++) {
			GameObject g = GameObject.Instantiate(Prefab);
			g.SetActive(true);
			// Activating once before deactivating makes Awake and OnEnable run on each copy at
			// creation, even when the prefab is stored inactive.
			g.SetActive(false);
			
			// worldPositionStays false keeps the prefab's local position, rotation and scale under
			// the new parent.
			g.transform.SetParent(parent,false);

			Add(g);			
		}
	}
	
	// Returns the first free item in the pool
	public GameObject GetFree() {
		// Iterate through our list of free objects, returning
		// the first one that isn't active in the game
		for(int i = 0; i < m_Pool.Count; i++) {
			// activeInHierarchy is also false when an ancestor is inactive, so under an inactive
			// parent every copy counts as free.
			if(m_Pool[i].activeInHierarchy == false) {
				return m_Pool[i];
			}
		}			
		
		return null;
	}
	
	public void Remove(GameObject gameObject) {
		m_Pool.Remove(gameObject);
	}
	
	public void Add(GameObject gameObject) {
		m_Pool.Add(gameObject);
	}
	
	public GameObject GetNextUsed(ref int nStartIndex) {
		// Iterate through our list of objects, returning
		// the first one that is active in the game
		for(int i = nStartIndex; i < m_Pool.Count; i++) {
			if(m_Pool[i].activeInHierarchy == true) {
				// The found index is written back; the caller must step past it before the next
				// call, or the same object is returned again.
				nStartIndex = i;
				return m_Pool[i];
			}
		}
		
		return null;
	}
	
	public bool AreAnyActive() {
		for(int i = 0; i < m_Pool.Count; i++) {
			if(m_Pool[i].activeInHierarchy == true) {
				return true;
			}
		}
		
		return false;
	}
	
	public GameObject GetPrefab() {
		return m_Prefab;
	}
	
	public T[] GetComponents<T>() {
		T[] components = null;
		// Returns null when the prefab lacks T; otherwise the array holds one entry per pooled
		// object, and an entry is null for any added object that lacks T.
		if(m_Prefab.GetComponent<T>() != null) {
			components = new T[m_Pool.Count];
			
			for(int i = 0; i < m_Pool.Count; i++) {
				components[i] = m_Pool[i].GetComponent<T>();
			}
		}
		
		return components;
	}
	
	public void Restart() {
		for(int i = 0; i < m_Pool.Count; i++) {
			m_Pool[i].SetActive(false);
		}
	}
	
	public bool Contains(GameObject gameObject) {
		// The prefab itself counts as a member even though it is not in the list.
		if(m_Prefab == gameObject) {
			return true;
		}
		
		for(int i = 0; i < m_Pool.Count; i++) {
			if(m_Pool[i] == gameObject) {
				return true;
			}
		}
		
		return false;
	}
	
	// Sets an objects layer
	public static void SetObjectsLayer(GameObject gameObject, string Layer) {
		// Resolves the layer name on every recursive call; an unknown name gives -1 from
		// NameToLayer.
		gameObject.layer = LayerMask.NameToLayer(Layer);
        for (int i = 0; i < gameObject.transform.childCount; ++i)
        {
            SetObjectsLayer(gameObject.transform.GetChild(i).gameObject, Layer);
        }
	}

    public static Transform FindTransformChild(Transform parent, string name)
    {
        // Transform.Find checks only direct children, so matches one level down are found before
        // the depth-first search below goes deeper.
        Transform child = parent.Find(name);
        if(child != null)
        {
            return child;
        }
        foreach (Transform ChildTransform in parent)
        {
            child = FindTransformChild(ChildTransform, name);
            if(child != null)
            {
                return child;
            }
        }
        return null;
    }



    public static void RandomiseRotation(List<GameObject> gameObjects, eAxis axis, float fIncrement)
	{
		if (gameObjects != null)
		{
			for (int nIndex = 0; nIndex < gameObjects.Count; nIndex++)
			{
				RandomiseRotation(gameObjects[nIndex], axis, fIncrement);
			}
		}
	}
	
	public static void RandomiseRotation(GameObject gameObject, eAxis axis, float fIncrement)
	{
		float	fRand = Random.Range(0.0f,360.0f);
		
		// Snaps down to a multiple of fIncrement: 127.3 with increment 45 gives 2 × 45 = 90, so
		// the possible angles are 0, 45, … 315.
		fRand = (int)(fRand / fIncrement);
		fRand *= fIncrement;
		
		// Only the chosen axis changes; the other two keep their current local angles.
		Vector3 EulerAngles = new Vector3(gameObject.transform.localEulerAngles.x, gameObject.transform.localEulerAngles.y, gameObject.transform.localEulerAngles.z);
		
		switch (axis)
		{
			case eAxis.X:
				EulerAngles.x = fRand;
				break;
			
			case eAxis.Y:
				EulerAngles.y = fRand;
				break;	
				
			case eAxis.Z:
				EulerAngles.z = fRand;
				break;									
		}
		
		gameObject.transform.localEulerAngles = EulerAngles;
	}

}
