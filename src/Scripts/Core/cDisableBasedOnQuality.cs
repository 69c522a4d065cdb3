/*
 * Turns off either one chosen script or its whole GameObject during Awake when the current quality
 * level from Main.QualityManager is below a threshold set in the Inspector.
 */
using UnityEngine;

public class cDisableBasedOnQuality : MonoBehaviour {

	[Header("If scirpt is not set then the whole game object will be disabled")]
	public MonoBehaviour		m_ScriptToDisable;	
	[Header("Only disables if game quality level is LOWER than selected value")]
	public cQualityManager.eQuality	m_DisableBelow;
	
	
	
	// Use this for initialization
	void Awake ()
	{
		cQualityManager.eQuality	eQuality;
		
		eQuality = Main.QualityManager.GetQualityLevel();
		
		// Compares the enum values directly, so the declared order of cQualityManager.eQuality
		// defines "lower"; a level equal to m_DisableBelow leaves everything enabled.
		if (eQuality < m_DisableBelow)
		{
			// Unity's bool conversion treats an unassigned or destroyed script as false, which
			// falls through to deactivating the whole object.
			if (m_ScriptToDisable)
			{
				m_ScriptToDisable.enabled = false;				
			}
			else
			{
				gameObject.SetActive(false);				
			}			
		}
	}
}
