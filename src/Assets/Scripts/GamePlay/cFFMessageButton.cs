/*
 * Keeps a button's look and interactability in step with whether the message manager currently
 * allows an interstitial. OnEnable sets the state at once, then Update rechecks it about once a
 * second. The recheck runs on unscaled time, so a zero time scale doesn't stop it.
 */
using UnityEngine;
using UnityEngine.UI;

public class cFFMessageButton : MonoBehaviour 
{
	
	// Public Variables
	public string 		m_NormalTrigger 		= "Normal";
	public string 		m_DarkenTrigger 		= "Darken";

	// Private Variables
	private bool 		m_bIsDarkened;
	private Button 		m_Button;
	private float 		m_CheckTimer;
	
	// --- Core Unity Methods ---

	// Awake
	void Awake () 
	{
		m_Button = GetComponent<Button>();
	}

	// OnEnable
	void OnEnable () 
	{
		m_bIsDarkened = !Main.FFMessageManager.CanShowInterstitial(true);
		m_Button.animationTriggers.normalTrigger = !m_bIsDarkened ? m_NormalTrigger : m_DarkenTrigger;
		m_Button.animationTriggers.disabledTrigger = m_DarkenTrigger;
		m_Button.gameObject.SetActive(true);
		m_Button.interactable = !m_bIsDarkened;
		// Short first delay: the first recheck runs about 0.1 s after enabling, and later ones run
		// every second.
		m_CheckTimer = 0.1f;
	}

	// Update
	void Update () 
	{
		m_CheckTimer -= Time.unscaledDeltaTime;
		if (m_CheckTimer < 0)
		{
			m_CheckTimer = 1f;
			bool shouldBeDarkened = !Main.FFMessageManager.CanShowInterstitial(true);
			if (shouldBeDarkened != m_bIsDarkened)
			{
				m_bIsDarkened = shouldBeDarkened;
				m_Button.animationTriggers.normalTrigger = !m_bIsDarkened ? m_NormalTrigger : m_DarkenTrigger;
				m_Button.gameObject.SetActive(true);
			}
		
			m_Button.interactable = !m_bIsDarkened;
		}
	}
}
