using UnityEngine;

// The game's top level flow: title screen, popups over it, and starting a run (cCatStackManager runs the run itself)
public class cGameManager : MonoBehaviour
{
	public enum eState
	{
		NONE,
		TITLE_SCREEN,
		SHOWING_POPUP,
		LEVEL_STARTING,
		IN_GAME,
		ADS_SHOW_INTERSTITIAL_THEN_CARRY_ON
	}

	private const string REMOVE_ADVERTS_ITEM = "remove_adverts_01";

	// Pages shown on the title screen, hidden when a run starts
	public cPage.ePage[] m_TitlePages = new cPage.ePage[]
	{
		cPage.ePage.U_I_BACKGROUND_SCREEN,
		cPage.ePage.GENERIC_TITLE_SCREEN,
		cPage.ePage.TITLE_SCREEN,
		cPage.ePage.CHALLENGE_SCREEN
	};

	// Pages of a run, hidden when back on the title screen
	public cPage.ePage[] m_GamePages = new cPage.ePage[]
	{
		cPage.ePage.HUD_SCREEN,
		cPage.ePage.F_T_U_E_SCREEN,
		cPage.ePage.PAUSE_SCREEN
	};

	public eState m_State = eState.NONE;
	public bool m_ReturningFromGame;

	public string m_sBannerLocation = string.Empty;

	private eState m_AdsFollowOnState;

	private void Awake()
	{
		Main.GameManager = this;
	}

	//Play begins: the time manager saves on pause and quit from now on
	private void Start()
	{
		Main.TimeManager.StartGame();
	}

	private void Update()
	{
		if (m_State == eState.ADS_SHOW_INTERSTITIAL_THEN_CARRY_ON &&
			Main.AdFrameworkManager.IsActive() == false &&
			Main.UIManager.IsTransitioning() == false)
		{
			StartState(m_AdsFollowOnState);
		}
	}

	public void StartState(eState newState, bool bTransition = true)
	{
		m_State = newState;
		switch (m_State)
		{
			case eState.TITLE_SCREEN:
				Main.AudioManager.PlayMusic(cAudioManager.eMusic.MAIN_MENU);
				for (int i = 0; i < m_GamePages.Length; i++)
				{
					Main.UIManager.HidePage(m_GamePages[i], bTransition);
				}
				for (int i = 0; i < m_TitlePages.Length; i++)
				{
					Main.UIManager.ShowPage(m_TitlePages[i], bTransition);
				}
				break;
			case eState.LEVEL_STARTING:
				for (int i = 0; i < m_TitlePages.Length; i++)
				{
					Main.UIManager.HidePage(m_TitlePages[i], bTransition);
				}

				//The camera slides back from the menus' offset onto the stack
				Main.CameraManager.SetCameraOffsetMode(false);
				Main.AnalyticsManager.LogStartPlay();
				m_State = eState.IN_GAME;
				Main.CatStackManager.SetState(cCatStackManager.eState.INTRO);
				break;
		}
	}

	public void StartStateAfterAds(string adsLocation, eState followOnState)
	{
		m_AdsFollowOnState = followOnState;

		if (ShouldShowAdverts() && Main.AdFrameworkManager.ShowInterstitial(adsLocation))
		{
			m_State = eState.ADS_SHOW_INTERSTITIAL_THEN_CARRY_ON;
		}
		else
		{
			StartState(followOnState);
			Main.FFMessageManager.ShowInterstitial();
		}
	}

	public bool ShouldShowAdverts()
	{
		return Main.FatStoreManager == null || Main.FatStoreManager.GetItemBalance(REMOVE_ADVERTS_ITEM) == 0;
	}

	// The ad network opens a banner for the location it allows (AdFrameworkManager.BannerAdvertOpenedCallback tells back)
	public void ShowBannerAd(string location)
	{
		if (!ShouldShowAdverts() || Main.AdFrameworkInterface == null)
		{
			return;
		}

		string sMessage = string.Empty;
		if (Main.AdFrameworkManager.TestCanShowBanner(location, ref sMessage))
		{
			m_sBannerLocation = location;
		}
		Debug.Log("Banner " + location + ": " + sMessage);
	}
}
