using UnityEngine;
using UnityEngine.UI;
using TMPro;

//----------------------------------
// cXpBar
// Player level and XP bar: fills over time when XP is earned (results screen, and the title's top bar for challenge prizes)
//----------------------------------
public class cXpBar : MonoBehaviour
{
	public Image m_FillImage;
	public TextMeshProUGUI m_LevelText;

	//Gift icon at the end of the bar
	public GameObject m_PresentObject;

	//The title screen's bar (Main.m_TopBarXpBar)
	public bool m_bTopBar = false;

	//Where the XP pickups fly to; their arrival starts the fill
	public cPickupDestination m_PickupDestination;

	//Share of a level's XP filled per second
	public float m_fFillSpeed = 0.75f;

	private int m_nLevel;
	private float m_fXP;
	private float m_fXPToAdd;
	private bool m_bFilling;
	private bool m_bLevelledUp;

	void Awake()
	{
		if (m_bTopBar)
		{
			Main.m_TopBarXpBar = this;
		}
	}

	//The title's bar shows the saved XP each time the title comes back
	void OnEnable()
	{
		if (m_bTopBar && !m_bFilling)
		{
			Refresh(Main.SaveDataPlayer.GetPlayerLevel(), Main.SaveDataPlayer.GetXP());
		}
	}

	void Start()
	{
		if (m_bTopBar)
		{
			if (m_PickupDestination)
			{
				m_PickupDestination.m_OnPickupKilledEvent += Main.ChallengeManager.IncreaseChallengePrizeRewardBar;
			}
		}
		else if (m_PickupDestination && IsResultsBar())
		{
			m_PickupDestination.m_OnPickupKilledEvent += Main.ResultsScreen.IncreaseXPBar;
		}
	}

	public void Refresh(int nLevel, int nXP)
	{
		m_nLevel = nLevel;
		m_fXP = nXP;
		m_fXPToAdd = 0.0f;
		m_bFilling = false;

		if (m_PresentObject)
		{
			m_PresentObject.SetActive(true);
		}
		UpdateDisplay();
	}

	public void StartFill(int nOldLevel, int nOldXP, int nXPEarned)
	{
		//No prize pending (cChallengeManager clears its values to -1)
		if (nOldLevel < 0)
			return;

		m_nLevel = nOldLevel;
		m_fXP = nOldXP;
		m_fXPToAdd = nXPEarned;
		m_bFilling = true;
		m_bLevelledUp = false;
		UpdateDisplay();
	}

	public void HidePresentObject()
	{
		if (m_PresentObject)
		{
			m_PresentObject.SetActive(false);
		}
	}

	void Update()
	{
		if (!m_bFilling)
		{
			return;
		}

		int nLevelXP = Main.GameConfig.GetLevelXP(m_nLevel);
		if (nLevelXP > 0 && m_fXPToAdd > 0.0f)
		{
			float fStep = Mathf.Min(m_fXPToAdd, m_fFillSpeed * nLevelXP * Time.deltaTime);
			m_fXP += fStep;
			m_fXPToAdd -= fStep;

			if (m_fXP >= nLevelXP)
			{
				m_fXP -= nLevelXP;
				m_nLevel++;
				LevelReached();
			}
		}
		else
		{
			m_fXPToAdd = 0.0f;
		}

		if (m_fXPToAdd <= 0.0f)
		{
			m_bFilling = false;
			FillComplete();
		}
		UpdateDisplay();
	}

	private void LevelReached()
	{
		m_bLevelledUp = true;
		Main.AudioManager.TryPlaySound(cAudioManager.eSound.LEVEL_UP);

		if (IsResultsBar())
		{
			Main.ResultsScreen.TryShowGiftButton(true);
		}
	}

	private void FillComplete()
	{
		if (IsResultsBar())
		{
			Main.ResultsScreen.XPBarComplete();
		}
		else if (m_bLevelledUp)
		{
			//The challenge prize locked the title while levelling up
			cPage titlePage = Main.UIManager.TryGetPage(cPage.ePage.TITLE_SCREEN);
			if (titlePage)
			{
				titlePage.SetButtonsInteractable(true);
			}
		}
	}

	private bool IsResultsBar()
	{
		return Main.ResultsScreen != null && Main.ResultsScreen.m_XPBar == this;
	}

	private void UpdateDisplay()
	{
		int nLevelXP = Main.GameConfig.GetLevelXP(m_nLevel);
		if (m_FillImage)
		{
			m_FillImage.fillAmount = (nLevelXP > 0) ? Mathf.Clamp01(m_fXP / nLevelXP) : 1.0f;
		}
		if (m_LevelText)
		{
			m_LevelText.SetText(m_nLevel.ToString());
		}
	}
}
