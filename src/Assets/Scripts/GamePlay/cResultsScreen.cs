/*
 * Runs the end-of-run results screen. OnEnable records the high score, works out the XP earned
 * (capped at one level-up plus a share of the next level), saves it at once and sizes the
 * screenshot. Update spawns the XP pickup after a one-second delay. Once the gift is opened,
 * Update waits for its animation and then moves to the unlock screen. XPBarComplete,
 * XPGiftButtonPressed and OnRewardDoubled decide between the gift, continue and double-XP video
 * buttons.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class cResultsScreen : MonoBehaviour, IAwake
{
	
	// Public Variables
	public TextMeshProUGUI m_HighscoreText;
	public GameObject m_NewHighscore;

	private int m_nXPEarned;
	public cXpBar m_XPBar;
	private int m_nOldLevel;
	private int m_nOldXP;
	private float m_fXPBarFillDelay;

	private float m_fAnimTimer;
	private bool m_bAnimTriggered;
	public float m_fAnimationLength = 3.0f;

	public GameObject m_LevelUpPrizeButton;
	public GameObject m_ContinueButton;

	private bool m_bDoubleXPEnabled;
	private cVideoAdController m_VideoController;
	private bool m_bRewardDoubled;
	
	public RawImage m_Screenshot;
	public RectTransform m_ScaleHolder;

	public Animator m_FreeGidtAnimator;
	private bool m_bShowingGift;

	// Interface IAwake
	public void OnAwake()
	{
		Main.ResultsScreen = this;
		m_VideoController = GetComponent<cVideoAdController>();
	}

	// OnEnable()
	void OnEnable()
	{
		// With no results values the screen keeps its previous state and nothing is saved.
		if (!Main.CatStackManager.GetResultsValues())
				return;

		m_bShowingGift = false;
		m_FreeGidtAnimator.ResetTrigger("Open");

		Main.CatStacker.StopResultsParticles();
		Main.CameraManager.SetCameraOffsetMode(true, true, false);
		Main.CameraManager.ShowResultsCamera();

		float fScore = Main.CatStackManager.GetScore();
		float fHighscore = Main.SaveDataPlayer.GetHighScore();
		if (fScore >= fHighscore)
		{
			m_HighscoreText.gameObject.SetActive(false);
			m_NewHighscore.SetActive(true);
		}
		else
		{
			m_HighscoreText.gameObject.SetActive(true);
			m_NewHighscore.SetActive(false);
		}

		// Strictly above the stored best, checked before TrySetHighScore updates it; a tie shows
		// the new-best banner above but can only pass here via the score threshold.
		if (IsHighscore())
		{
			Main.RateMeManager.GetRateMeRules().SetHasPassedAdditionalConditions(true);
		}
		else if (fScore >= Main.TweakablesManager.m_ScoreToBeReachedBeforeRateMe)
		{
			Main.RateMeManager.GetRateMeRules().SetHasPassedAdditionalConditions(true);
		}

		// Must stay after the comparisons above, which need the previous best.
		Main.SaveDataPlayer.TrySetHighScore(fScore);

		m_VideoController.Show(false);
		m_bRewardDoubled = false;

		m_fXPBarFillDelay = 1.0f;
		m_nOldLevel = Main.SaveDataPlayer.GetPlayerLevel();
		m_nOldXP = Main.SaveDataPlayer.GetXP();
		m_XPBar.Refresh(m_nOldLevel, m_nOldXP);

		m_nXPEarned = Main.CatStackManager.GetXPEarnedThisRun();
		int currXP = Main.CatStackManager.m_Configuration.GetLevelXP(m_nOldLevel);
		// XP still needed this level: the level's XP total minus what the player already holds.
		int xpToLevelUp = currXP - m_nOldXP;

		// If pending gained XP is higher than amount needed to level, limit pending gained XP
		if (m_nXPEarned > xpToLevelUp)
		{
			// Calulcalte max pending XP we can go up to
			int nextLevelXP = Main.CatStackManager.m_Configuration.GetLevelXP(m_nOldLevel + 1);
			// E.g. level total 100, held 80, earned 100: xpToLevelUp is 20; next level 200 at
			// percentage 4 gives floor(200 × 0.25) = 50, so earned is capped at 70.
			float resultsPercentToPreventSecondLevelUp = 1.0f / Main.CatStackManager.m_Configuration.m_iSecondLevelUpPercentage;
			int amountOfXPNeededFromWaitingPickupToPreventSecondLevelUp = Mathf.FloorToInt(nextLevelXP * resultsPercentToPreventSecondLevelUp);

			m_nXPEarned = Mathf.Min(m_nXPEarned, xpToLevelUp + amountOfXPNeededFromWaitingPickupToPreventSecondLevelUp);
		}

		// Saved before the bar animates; the bar is driven from the old level and XP cached above,
		// not from save data.
		Main.SaveDataPlayer.AddXP(m_nXPEarned);
		
		if (m_nXPEarned > 0 && m_nOldLevel != Main.SaveDataPlayer.GetPlayerLevel())
		{
			Main.ChallengeManager.UpdateChallengeProgress(GameEnums.eChallengeTypes.LEVEL_UP_TOTAL, 1.0f);
			if (m_nOldLevel == 0)
			{
				Main.AnalyticsManager.NewDesignEvent("FTUE:FirstLevelUp");
			}
		}
		

		m_LevelUpPrizeButton.SetActive(false);
		// Continue shows only when no gift can be offered; Update turns it on later once
		// ShouldShowContinueButton holds.
		m_ContinueButton.SetActive(!ShouldShowGiftButton());

		if (Main.SaveDataPlayer.IsXPGiftAvailable())
		{
			Main.ThemeManager.RefreshLockedCatThemes();
		}

		Main.AnalyticsManager.LogLevelProgression(m_nOldLevel);
		
		
		//Fetch screen shot and resize it
		Texture2D screenShotBackground = Main.RalsaTro.GetScreenshot();
		
		// Fits the holder's width to the screenshot's aspect at the holder's height, then takes 90
		// %; e.g. 1080x1920 in a 960-high holder gives div 2, width 540, set to 486.
		float div = (screenShotBackground.height * 1.0f) / m_ScaleHolder.rect.height;
		
		Rect tempSize = m_ScaleHolder.rect;
		tempSize.width = screenShotBackground.width * 1f / div;
		m_ScaleHolder.sizeDelta = new Vector2(tempSize.width * 0.9f, tempSize.height);
		
		m_Screenshot.texture = Main.RalsaTro.GetScreenshot();

		Main.AnalyticsManager.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, "XP", m_nXPEarned, "Play", "Results");

		m_bAnimTriggered = false;
		Main.SaveDataManager.SaveGame();
		Main.GameManager.m_ReturningFromGame = true;
	}
	
	public bool TryShowGiftButton(bool fromLevelUp)
	{
		// Once a gift is showing, later calls report true without touching the buttons, so
		// continue can't come back.
		if (m_bShowingGift)
		{
			return true;
		}

		bool shouldShowGiftButton = ShouldShowGiftButton();
		
		m_LevelUpPrizeButton.SetActive(shouldShowGiftButton);
		if (shouldShowGiftButton)
		{
			// If the level is up hide the XP bar pickup and show the gift pickup.
			if (fromLevelUp)
			{
				m_XPBar.HidePresentObject();
			}
		}
		
		m_ContinueButton.SetActive(!shouldShowGiftButton);

		if (shouldShowGiftButton)
		{
			m_bShowingGift = true;
		}
		return shouldShowGiftButton;
	}

	public bool ShouldShowGiftButton()
	{
		return Main.SaveDataPlayer.IsXPGiftAvailable() && Main.ThemeManager.GetLockedCatCount() > 0;
	}

	public bool ShouldShowContinueButton()
	{
		return !ShouldShowGiftButton() && !m_bAnimTriggered;
	}


	public void XPBarComplete()
	{
		if (!TryShowGiftButton(false))
		{
			// The double-XP video is offered only when enabled, not yet used and no gift button is
			// up.
			m_VideoController.Show(m_bDoubleXPEnabled && !m_bRewardDoubled && !m_LevelUpPrizeButton.activeSelf);
		}
	}

	public void XPGiftButtonPressed()
	{
		if (!m_bAnimTriggered)
		{
			Main.SaveDataPlayer.ReedemedXPGift();
			Main.SaveDataManager.SaveGame();

			Main.AudioManager.TryPlaySound(cAudioManager.eSound.RESULTS_PRESENT_OPEN, allowDuplicates: true);

			m_VideoController.Show(m_bDoubleXPEnabled && !m_LevelUpPrizeButton.activeSelf);
			
			if (m_FreeGidtAnimator)
			{
				m_FreeGidtAnimator.SetTrigger("Open");
			}

			// Latches the press: repeats are ignored and ShouldShowContinueButton stays false from
			// here on.
			m_bAnimTriggered = true;

			m_fAnimTimer = m_fAnimationLength;
		}
	}

	public void Update()
	{
		if (m_bAnimTriggered && m_fAnimTimer > 0)
		{
			m_fAnimTimer -= Time.deltaTime;
			// After m_fAnimationLength seconds (3 by default), success swaps results for the
			// unlock screen; failure closes the results pages and returns the stack manager to
			// NONE.
			if (m_fAnimTimer < 0)
			{
				if (Main.UnlockScreen.Setup())
				{
					Debug.Log("Results Present open done: Success");
					Main.UIManager.ShowPage(cPage.ePage.UNLOCK_SCREEN);
					Main.UIManager.HidePage(cPage.ePage.RESULTS_SCREEN);
					Main.UIManager.HidePage(cPage.ePage.STACK_SCORING_SCREEN);

					string unlockId = (Main.UnlockScreen.m_UnlockTheme.m_bRareSkin) ? "ParticleCatSkin" : "CatSkin";

					Main.AnalyticsManager.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, unlockId, 1, "LevelUp", "Results");
				}
				else
				{
					Debug.Log("Results Present open done: Failure");

					Main.UIManager.HidePage(cPage.ePage.RESULTS_SCREEN);
					Main.UIManager.HidePage(cPage.ePage.STACK_SCORING_SCREEN);

					Main.CatStackManager.SetState(cCatStackManager.eState.NONE);
				}
			}
		}

		// True only on the frame the delay crosses zero, so the pickup spawns once; the clamp
		// below keeps it false afterwards.
		if ((m_fXPBarFillDelay - Time.deltaTime) <= 0.0f && m_fXPBarFillDelay > 0.0f)
		{
			Main.PickupManager.SpawnUIPickup(cPickupManager.ePickupType.XP, cPickupManager.ePickupDestination.XP_BAR_RESULTS, cPickupManager.ePickupSource.GAME_SCORE, 1);
			Main.AudioManager.TryPlaySound(cAudioManager.eSound.SCORE_TO_XP, allowDuplicates: true);
		}

		m_fXPBarFillDelay = Mathf.Max(m_fXPBarFillDelay - Time.deltaTime, -1.0f); //--- Just some overkill to make sure it doesn't go out of control.

		if (ShouldShowContinueButton() && !m_ContinueButton.activeInHierarchy)
        {
			m_ContinueButton.SetActive(true);
		}
	}

	public void IncreaseXPBar(int nAmount)
	{
		m_XPBar.StartFill(m_nOldLevel, m_nOldXP, m_nXPEarned);
	}

	public void OnTransitionInEnded()
	{

	}

	public void OnRewardDoubled()
	{
		// Read after the first grant, so this fill starts where the earlier one ended and adds the
		// same amount again.
		m_nOldLevel = Main.SaveDataPlayer.GetPlayerLevel();
		m_nOldXP = Main.SaveDataPlayer.GetXP();
		m_XPBar.StartFill(m_nOldLevel, m_nOldXP, m_nXPEarned);

		Main.SaveDataPlayer.AddXP(m_nXPEarned);
		Main.SaveDataManager.SaveGame();

		if (Main.SaveDataPlayer.IsXPGiftAvailable())
		{
			Main.ThemeManager.RefreshLockedCatThemes();
		}

		if (m_nOldLevel != Main.SaveDataPlayer.GetPlayerLevel())
		{
			Main.ChallengeManager.UpdateChallengeProgress(GameEnums.eChallengeTypes.LEVEL_UP_TOTAL, 1.0f);
		}

		m_VideoController.Show(false);
		m_bRewardDoubled = true;

		Main.AnalyticsManager.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, "XP", m_nXPEarned, "DoubleXP", "Results");
	}

	public bool IsHighscore()
	{
		return Main.SaveDataPlayer.GetHighScore() < Main.CatStackManager.GetScore();
	}

}
