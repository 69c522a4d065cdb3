using UnityEngine;
using UnityEngine.UI;

public class cGetUIReferenceRes : MonoBehaviour
{
	
	// Public Variables
	[HideInInspector]
	public static CanvasScaler 		m_CanvasScaler;

	// Start
	void Start() 
	{
        // The field is static, so GetReferenceResolution reads whichever instance ran Start last.
        m_CanvasScaler = GetComponent<CanvasScaler>();
        if (m_CanvasScaler == null)
            Debug.LogError("Attach the cGetUIReferenceRes script to the 'UI' object in Main Scene");
	}
	
	// Called to to get the current ui reference resolution
	public static void GetReferenceResolution(ref Vector2 refScale)
	{
		// refScale is always overwritten, never read.
		refScale = m_CanvasScaler.referenceResolution;
	}
}
