using UnityEngine;

public class cDontDestroyOnLoad : MonoBehaviour {

	// Use this for initialization
	void Awake () {
		// Keeps this object alive across scene loads. Unity only honours this for root objects.
		DontDestroyOnLoad(gameObject);
	}
}
