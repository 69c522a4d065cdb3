/*
 * Runs the continue offer after a run ends. OnEnable shows the score and best, then starts a
 * countdown from the configured retry time. Update handles three modes in priority order: a short
 * timeout that ends the game, waiting for an ad to finish, and the visible countdown, which ends
 * the game at zero. ContinueGame either resumes the run and counts the continue, or, for a zero
 * reward, ends the game. Once m_bTimeoutActive is set, only forced Dismiss calls proceed.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class cContinueScreen : MonoBehaviour, IAwake
{
    public TextMeshProUGUI m_ScoreText;
    public TextMeshProUGUI m_HighscoreText;

    public TextMeshProUGUI m_TimerText;
    public GameObject m_VideoButton;
    public Image m_TimerImage;

    //Video Controller
    private cVideoAdController m_VideoController;
    private float m_fTimer;
    private bool m_bWatchingVideo;
    private bool m_bTimeoutActive;

    public GameObject m_PressuringElementHolder;
    private int m_nLastTimerValue;
    /// <summary>
    /// Full countdown length, used to scale the fill image.
    /// </summary>
    private float m_CountdownTime = 5.0f;

    public void OnAwake()
    {
        Main.ContinueScreen = this;
        m_VideoController = GetComponent<cVideoAdController>();
    }

    private void OnEnable()
    {
        //Update the Score UI
        float t_fCurrentScore = Main.CatStackManager.GetScore();
        float t_fHighscore = Main.SaveDataPlayer.GetHighScore();

        string sScore = I2.Loc.ScriptLocalization.UI_General.Distance;
        sScore = sScore.Replace("{0}", t_fCurrentScore.ToString("F1"));
        m_ScoreText.SetText(sScore);

        // The best line is hidden when the current score matches or beats the saved high score.
        if (t_fCurrentScore >= t_fHighscore)
        {
            m_HighscoreText.gameObject.SetActive(false);
        }
        else
        {
            m_HighscoreText.gameObject.SetActive(true);
            string sBest = I2.Loc.ScriptLocalization.UI_TitleScreen.Best_;
            sBest = sBest.Replace("{0}", t_fHighscore.ToString("F1"));
            m_HighscoreText.SetText(sBest);
        }

        m_PressuringElementHolder.SetActive(true);
        m_bWatchingVideo = false;
        m_bTimeoutActive = false;
        // Clamped to at least 0.1 so the fill ratio never divides by zero.
        m_CountdownTime = Mathf.Max(0.1f, Main.GameConfig.m_iRetryCountdownTime);
        m_fTimer = m_CountdownTime;
        m_TimerText.SetText(m_CountdownTime.ToString());
        m_TimerImage.fillAmount = 1.0f;
        m_VideoButton.SetActive(true);
    }

    private void Update()
    {
        //Timeout
        if (m_bTimeoutActive)
        {
            // The timeout pauses during page transitions and while the no-adverts page is open,
            // then forces Dismiss when it runs out.
            if (m_fTimer > 0.0f && !Main.UIManager.IsTransitioning() && !Main.UIManager.IsPageActive(cPage.ePage.NO_ADVERTS_SCREEN))
            {
                m_fTimer -= Time.deltaTime;
                if (m_fTimer <= 0.0f)
                {
                    Dismiss(true);
                }
            }
        }

        //Wait for Videos
        else if (m_bWatchingVideo)
        {
            // Once the ad framework is no longer active, the pressure elements are hidden and a
            // 0.5 s timeout starts, which ends the game through a forced Dismiss.
            if (!Main.AdFrameworkManager.IsActive())
            {
                m_PressuringElementHolder.SetActive(false);
                m_fTimer = 0.5f;
                m_bTimeoutActive = true;
            }
        }
        //Countdown Timer
        else if (m_fTimer > 0.0f)
        {
            m_fTimer = Mathf.Max(m_fTimer - Time.deltaTime, 0.0f);

            //UI
            m_TimerImage.fillAmount = m_fTimer/m_CountdownTime;
            // Rounding up keeps the next whole second on screen. For example, 4.2 s left shows 5,
            // and the tick sound plays once each time the shown number changes.
            int iTimer = Mathf.CeilToInt(m_fTimer);
            if( m_nLastTimerValue != iTimer )
            {
                m_TimerText.SetText(iTimer.ToString());
                Main.AudioManager.TryPlaySound(cAudioManager.eSound.CONTINUE_TIMER);
                m_nLastTimerValue = iTimer;
            }
            
            //End Game
            if (m_fTimer <= 0.0f)
            {
                Dismiss();
            }
        }
    }

    public void ContinueWatchAd()
    {
        m_bWatchingVideo = true;
        m_VideoController.AttemptToWatchVideo();
    }

    public void Dismiss(bool bForce = false)
    {
        // Non-forced calls are ignored once a timeout is active, so a countdown or button cannot
        // end the game during a continue or timeout.
        if (!bForce && m_bTimeoutActive) return;

        Main.UIManager.HidePage(cPage.ePage.CONTINUE_SCREEN);
        Main.CatStackManager.SetState(cCatStackManager.eState.END_GAME);
    }

    public void ContinueGame( int nReward = 1 )
    {
        m_bTimeoutActive = true;

        // A zero reward ends the game immediately instead of continuing.
        if (nReward != 0)
        {
            Main.UIManager.HidePage(cPage.ePage.CONTINUE_SCREEN);
            Main.CatStackManager.SetState(cCatStackManager.eState.CONTINUE);
            Main.SaveDataStats.IncreaseStat(cSaveDataComponent_Stats.eStats.CONTINUES_TAKEN, 1, true);
        }
        else
        {
            Dismiss(true);
        }
    }

    public void TimerButtonPressed()
    {
        ContinueWatchAd();
    }
}
