/*
 * Drives one stacking run as a state machine. SetState runs each state's entry actions at once,
 * and Update counts down a shared transition timer to chain delayed states: from death to a
 * continue offer or end of game, and from screenshot through an optional interstitial ad to
 * results. SetState can call itself, so INTRO, CONTINUE and QUIT each pass straight on to another
 * state in one call. Pausing sets Unity's time scale to zero, and resuming eases it back along a
 * curve measured in real time. Score and XP are both derived from the stack summit height.
 */
using UnityEngine;

public class cCatStackManager : MonoBehaviour {

	#region Attributes
	/// <summary>
	/// Each state with a case in SetState runs its entry actions there;
	/// ADS_SHOW_INTERSTITIAL_THEN_CARRY_ON is instead polled every frame in Update.
	/// </summary>
	public enum eState
	{
		NONE,
		INTRO,
		RESTART,
		CONTINUE,
		PLAYING,
		DEAD,
		END_GAME,
		TOTAL_HEIGHT,
		TAKE_SCREENSHOT_DELAY,
		TAKE_SCREENSHOT,
		SHOWING_RESULTS,
		PAUSED,
		RESUME,
		QUIT,
		ADS_SHOW_INTERSTITIAL_THEN_CARRY_ON
	}

	public cGameplayConfiguration m_Configuration;

	/// <summary>
	/// Counts real deaths only and is cleared by NONE; it is compared with the configured retries
	/// to decide whether a continue is offered.
	/// </summary>
	private int m_nDeathsThisRun;

	#region Time Scales
	private bool m_bResuming;
	private float m_fResumeTransitionTimer;
	public float m_fResumeTransitionTime = 3.0f;
	public AnimationCurve m_ResumeTransitionCurve;
	/// <summary>
	/// Mirrors Time.timeScale so DEAD and QUIT can tell whether a pause or resume left time
	/// altered.
	/// </summary>
	private float m_fTimeScale = 1.0f;
	/// <summary>
	/// Time.deltaTime is scaled and would stay zero at time scale 0, so resume easing measures its
	/// steps from this real-time stamp instead.
	/// </summary>
	private float m_fResumingLastTime;
	#endregion

	#region Play Timer
	private bool m_bGameInputReceived;
	private float m_fPlayDuration;
	#endregion

	private string m_AdsLocation;

	/// <summary>
	/// Read by Update once the interstitial ad has closed.
	/// </summary>
	private eState m_AdsFollowOnState;

	private eState m_eState;
	/// <summary>
	/// Armed by DEAD, TAKE_SCREENSHOT_DELAY and TAKE_SCREENSHOT; when it crosses zero, the pending
	/// action for the current state runs once.
	/// </summary>
	private float m_fStateTransitionTimer;

	public bool m_bNewResultsValues;
	#endregion

	#region Base Methods
	private void Awake () 
	{
		// Registered in Awake so other components can reach this manager through Main from their
		// own Start.
		Main.CatStackManager = this;
		m_Configuration.Init();
	}
	
	private void Start () 
	{
		// NONE resets the stacker, camera and challenges and then hands control to the title
		// screen.
		SetState(eState.NONE);
	}
	
	private void Update () 
	{
		if (m_fStateTransitionTimer > 0.0f)
		{
			m_fStateTransitionTimer -= Time.deltaTime;

			// Only the frame on which the timer crosses zero reaches here, so each armed delay
			// fires at most once.
			if (m_fStateTransitionTimer <= 0.0f)
			{
				switch (m_eState)
				{
					case eState.DEAD:
					{
						Main.AnalyticsManager.LogDeath();

						float fScore = Main.CatStackManager.GetScore();
						float fHighScore = Main.SaveDataPlayer.GetHighScore();
					    // Example: a score of 30 against a high score of 40 gives 75. With no high
					    // score the result is 0, which avoids dividing by zero.
					    float fScorePercentage = (fHighScore != 0)
					        ? fScore / fHighScore * 100.0f
					        : 0.0f;

						// The death count was already incremented in SetState, so with one retry
						// allowed the first death (count 1) qualifies and the second (count 2)
						// does not. A saved completed game and an available rewarded video are
						// also required.
						if ( m_nDeathsThisRun <= m_Configuration.m_iRetriesPerRun		&&
							 fScorePercentage >= m_Configuration.m_fContinueHighScorePercentage	&&
							 Main.SaveDataStats.GetStatAsInt(cSaveDataComponent_Stats.eStats.GAMES_COMPLETED, cSaveDataComponent_Stats.eStatType.SAVE_STAT) > 0
							 && Main.AdFrameworkManager.CanShowRewardedVideo( "Continue" ) )
						{
							// The state stays DEAD while the continue page is shown.
							Main.UIManager.ShowPage( cPage.ePage.CONTINUE_SCREEN );
						}
						else
						{
							SetState( eState.END_GAME );
						}

						break;
					}
					case eState.TAKE_SCREENSHOT_DELAY:
					{
						SetState(eState.TAKE_SCREENSHOT);
						break;
					}
					case eState.TAKE_SCREENSHOT:
					{
						Main.StackScoringScreen.SetState( cStackScoringScreen.eState.Results );
						
						// An interstitial ad may play before SHOWING_RESULTS is entered.
						Main.CatStackManager.SetStateAfterAds( "GameOver_Int", eState.SHOWING_RESULTS );

						break;
					}
				}
			}
		}

		switch (m_eState)
		{
			case eState.ADS_SHOW_INTERSTITIAL_THEN_CARRY_ON:
			{
				// Holds the follow-on state until both the ad and any UI transition have finished.
				if (Main.AdFrameworkManager.IsActive() == false && 
					Main.UIManager.IsTransitioning() == false)
				{
					SetState(m_AdsFollowOnState);
				}
				break;
			}
			case eState.TOTAL_HEIGHT:
			{
				break;
			}
		}

		// Skipped while paused, so the zero time scale set by PAUSED holds until RESUME.
		if (m_eState != eState.PAUSED && m_bResuming)
		{
			m_fResumeTransitionTimer += Time.realtimeSinceStartup - m_fResumingLastTime;
			m_fResumingLastTime = Time.realtimeSinceStartup;

			// Clamping makes the last sample fall exactly at curve time 1. With 3 seconds, for
			// example, 1.5 seconds in samples 0.5.
			if (m_fResumeTransitionTimer >= m_fResumeTransitionTime)
			{
				m_fResumeTransitionTimer = m_fResumeTransitionTime;
				m_bResuming = false;
			}

			m_fTimeScale = m_ResumeTransitionCurve.Evaluate( m_fResumeTransitionTimer / m_fResumeTransitionTime );
			Time.timeScale = m_fTimeScale;
			// Scales the physics step together with time scale.
			Time.fixedDeltaTime = 0.02F * m_fTimeScale;
		}

		// Uses scaled time, so the play timer slows during resume easing and stops at time scale
		// 0.
		if (m_bGameInputReceived)
		{
			m_fPlayDuration += Time.deltaTime;
		}
	}
	#endregion

	#region Public Methods

	public void GameInputReceived()
	{
		m_bGameInputReceived = true;
	}

	public float GetPlayDuration()
	{
		return m_fPlayDuration;
	}

	public eState GetState()
	{
		return m_eState;
	}

	public bool IsPlaying()
	{
		return (m_eState == eState.PLAYING);
	}

	/// <summary>
	/// The state is stored before entry actions run, so a nested SetState call overwrites it.
	/// </summary>
	public void SetState( eState newState )
	{
		m_eState = newState;
		switch ( m_eState )
		{
			case eState.NONE:
				{
					m_nDeathsThisRun = 0;

					Main.ChallengeManager.ResetChallengeManager(-1.0f);

					Main.CatStacker.ResetCatStacker();
					Main.CameraManager.ResetCamera(false);

					// An interstitial is attempted before the title screen only after a game has
					// been completed in this session.
					if (Main.SaveDataStats.GetStatAsInt(
						cSaveDataComponent_Stats.eStats.GAMES_COMPLETED,
						cSaveDataComponent_Stats.eStatType.THIS_SESSION) > 0)
					{
						Main.GameManager.StartStateAfterAds("GameOver_Alt_Int", cGameManager.eState.TITLE_SCREEN);
					}
					else
					{
						Main.GameManager.StartState(cGameManager.eState.TITLE_SCREEN, false);
					}
					break;
				}
			case eState.RESTART:
				Debug.LogError("Restart state gets used???");
				break;
			case eState.CONTINUE:
				Main.CatStacker.ContinueCatStacker();
				SetState( eState.PLAYING );
				break;
			case eState.INTRO:
				Main.DifficultyManager.ResetDifficulty();

				Main.CatStacker.Play();

				// The play timer stays at zero until GameInputReceived is called.
				m_bGameInputReceived = false;
				m_fPlayDuration = 0.0f;

				m_bNewResultsValues = true;

				Main.UIManager.HidePage( cPage.ePage.U_I_BACKGROUND_SCREEN );
				SetState( eState.PLAYING );

				break;
			case eState.PLAYING:
				{
					if (Main.SaveDataPlayer.FTUEComplete)
					{
						Main.UIManager.ShowPage(cPage.ePage.HUD_SCREEN);
					}
					else
					{
						Main.UIManager.ShowPage(cPage.ePage.F_T_U_E_SCREEN);
					}
					break;
				}
			case eState.DEAD:
				Main.CatStacker.PlayDeathSFX();

				// When the stacker refuses the death, the state reverts to PLAYING and returns
				// before the death is counted or the HUD is hidden.
				if (!Main.CatStacker.AllowDeath())
				{
					m_eState = eState.PLAYING;

					Main.CatStacker.ContinueCatStacker();
					return;
				}

				// Restores normal time if the death came during resume easing.
				if (m_fTimeScale != 1.0f)
				{
					m_fResumeTransitionTimer = m_fResumeTransitionTime;
					m_bResuming = false;
					m_fTimeScale = 1.0f;
					Time.timeScale = m_fTimeScale;
					Time.fixedDeltaTime = 0.02F * m_fTimeScale;
				}

				m_nDeathsThisRun++;
				Main.UIManager.HidePage( cPage.ePage.HUD_SCREEN );
				// One second later, Update chooses between the continue page and END_GAME.
				m_fStateTransitionTimer = 1.0f;

				iOSHapticFeedback.Instance.Trigger( iOSHapticFeedback.iOSFeedbackType.Failure );

				break;
            case eState.END_GAME:
				{
					Main.AnalyticsManager.LogEndOfRun();

					m_bGameInputReceived = false;
					Main.CatStacker.DisableBubbleAndLines();
					Main.CatStacker.RemoveLastStackable();
					// The camera frames 1.2 times the summit height, so a 10 m summit gives 12.
					Main.CameraManager.ShowEndGameCamera(Main.CatStacker.m_StackSummit.y * 1.2f);
					Main.ChallengeManager.ResetChallengeManager(Main.CatStacker.m_StackSummit.y);

					Main.AudioManager.StopAmbient(1.0f);

					Main.SaveDataStats.CheckAchievements();

					if ( !Main.CatStacker.HasRotatedStackable() )
					{
						Main.SaveDataPlayer.RunsWithoutRotating += 1;
					}
					else
					{
						Main.SaveDataPlayer.RunsWithoutRotating = 0;
					}

					Main.GameManager.ShowBannerAd( "Menus" );

					break;
				}
			case eState.TOTAL_HEIGHT:
				Main.UIManager.ShowPage( cPage.ePage.STACK_SCORING_SCREEN );
				Main.StackScoringScreen.SetState( cStackScoringScreen.eState.CountingHeight );
				Main.CatStacker.StartScoreTotaling();

				break;
			case eState.TAKE_SCREENSHOT_DELAY:
				// The delay comes from configuration; when it elapses, Update enters
				// TAKE_SCREENSHOT.
				m_fStateTransitionTimer = Main.CatStackManager.m_Configuration.m_fTakeScreenshotDelay;
				break;
			case eState.TAKE_SCREENSHOT:
				{
					Main.UIManager.m_UICamera.GetComponent< cScreenShotHelper >().TakeScreenshot( cButton.eButton.GAME_RESULT_SHARE );

					// Half a second after the screenshot, Update moves to results.
					m_fStateTransitionTimer = 0.5f;
					break;
				}
			case eState.SHOWING_RESULTS:
				Main.UIManager.ShowPage( cPage.ePage.RESULTS_SCREEN );
				Main.UIManager.ShowPage( cPage.ePage.U_I_BACKGROUND_SCREEN );
				break;
			case eState.PAUSED:
				{
					Main.UIManager.ShowPage( cPage.ePage.PAUSE_SCREEN );

					// Only scaled time is frozen here; fixedDeltaTime is left unchanged.
					m_fTimeScale = 0.0f;
					Time.timeScale = m_fTimeScale;
					Main.AudioManager.PauseIngameSounds( true );
					Main.RalsaTro.EnableScreenEdgeProtection( false );

					m_bResuming = false;

					break;
				}
			case eState.RESUME:
				// RESUME is never kept as the state: play continues as PLAYING while Update eases
				// time back in.
				m_eState = eState.PLAYING;
				Main.UIManager.HidePage( cPage.ePage.PAUSE_SCREEN );
				Main.AudioManager.PauseIngameSounds( false );
				Main.RalsaTro.EnableScreenEdgeProtection( true );

				m_bResuming = true;
				m_fResumeTransitionTimer = 0.0f;
				m_fResumingLastTime = Time.realtimeSinceStartup;

				break;
			case eState.QUIT:
				if (m_fTimeScale != 1.0f)
				{
					m_fResumeTransitionTimer = m_fResumeTransitionTime;
					m_bResuming = false;
					m_fTimeScale = 1.0f;
					Time.timeScale = m_fTimeScale;
					Time.fixedDeltaTime = 0.02F * m_fTimeScale;
				}

				Main.UIManager.HidePage( cPage.ePage.PAUSE_SCREEN );

				// Quitting ends through NONE, which resets the run and shows the title screen.
				SetState( eState.NONE );
				break;
		}
	}

	public void SetStateAfterAds( string adsLocation, eState followOnState )
	{
		// Stored before the ad is requested, because Update reads it only after the ad closes.
		m_AdsFollowOnState = followOnState;
		m_AdsLocation = adsLocation;

		if ( Main.GameManager.ShouldShowAdverts() )
		{ 
			// If no interstitial is shown, the follow-on state is entered at once.
			if ( Main.AdFrameworkManager.ShowInterstitial( m_AdsLocation ) ) 
			{
				SetState(eState.ADS_SHOW_INTERSTITIAL_THEN_CARRY_ON);
			}
			else
			{
				SetState( followOnState ); 
			}
		}
		else
		{
			SetState( followOnState ); 
		}
	}

	void OnApplicationPause( bool bPause )
	{
	}

	public float GetScore()
	{
		// Rounds to one decimal place. With a multiplier of 1, a summit of 12.34 gives 123.4,
		// which rounds to 123 and becomes 12.3.
		return Mathf.Round(Main.CatStacker.m_StackSummit.y * m_Configuration.m_fScoreMetresMultiplier * 10.0f) * 0.1f;
	}

	public int GetXPEarnedThisRun()
	{
		// Floors the scaled height, so 12.34 with a scaling of 10 gives 123.
		return Mathf.FloorToInt(Main.CatStacker.m_StackSummit.y * Main.CatStackManager.m_Configuration.m_fHeighScoreScaling);
	}

	public void AddXP( int nXP )
	{
	}

    // ReSharper disable once InconsistentNaming
	public bool GetResultsValues()
	{
		// Returns true once after each INTRO and false until the next INTRO.
		if ( m_bNewResultsValues )
		{
			m_bNewResultsValues = false;
			return true;
		}
		return false;
	}

	#endregion
}
