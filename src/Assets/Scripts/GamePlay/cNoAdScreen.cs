using UnityEngine;
using TMPro;
using I2.Loc;

public class cNoAdScreen : MonoBehaviour, IAwake
{
	
	// Public Variables
	public TextMeshProUGUI  m_AltDescriptionText;
	public TextMeshProUGUI  m_DescriptionText;
	public TextMeshProUGUI  m_TimerText;
	public TextMeshProUGUI	m_SkipCost;

	public RectTransform	m_TimerBarSprite;
	public RectTransform	m_TimerBarMask;

	public GameObject		m_TimerPanel;
	public GameObject		m_NoTimerPanel;

	// Private Variables
	private cVideoAdsManager.eAdType	m_AdType;
	private float						m_fTime;

	
	// Interface IAwake
    public void OnAwake()
    {
		Main.NoAdScreen = this;
 		// Disabled at start so Update never runs; SetupPopup keeps it disabled.
 		this.enabled = false;  
    }
				
	// Update
	void Update () 
	{
	}

	// Called to setup the video panel
	public void SetupPopup(cVideoAdsManager.eAdType adType, string description)
	{
		// The timer panel is always hidden here, and the no-timer panel shows the localized
		// unavailable text.
		m_TimerPanel.SetActive(false);
		m_NoTimerPanel.SetActive(true);
		
		m_AltDescriptionText.SetText(ScriptLocalization.UI_Video.UnavailableDescription);
		
		this.enabled = false;
	}

	// Called when the reward button has been pressed
	public void AttemptToGiveReward()
	{
	}

	// Called to reward the user
	public void GiveReward()
	{
	}
}
