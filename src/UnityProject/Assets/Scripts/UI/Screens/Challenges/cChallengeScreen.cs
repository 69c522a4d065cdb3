/*
 * Drives the challenge panel. OnEnable hides everything until enough runs are completed; otherwise
 * it refreshes expired challenges and calls RefreshChallengeUI. RefreshChallengeUI shows either
 * the first challenge, with its progress, collect button and skip video, or a refreshing panel
 * with a refresh video. Outside the title screen and popups, it also fires the Complete animation
 * trigger. While the refreshing panel is active, Update formats the time left until the saved
 * refresh time into the localized countdown text.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class cChallengeScreen : MonoBehaviour, IAwake
{
    public cVideoAdController m_SkipVideoController;
    public cVideoAdController m_RefreshVideoController;
    
    public GameObject m_ChallengesInProgressHolder;

    public TextMeshProUGUI m_ChallengeText;
    public GameObject m_ProgressBarHolder;
    public Slider m_ProgressBar;
    
    public GameObject m_CollectButton;

    public GameObject m_ChallengesRefreshingHolder;
    public TextMeshProUGUI m_ChallengesRefreshingTimer;
    
    TimeSpan m_ChallengeTimeSpan;
    double m_TimerSeconds = 0;

    public Animator m_ChallengeHolderAnimator;
    /// <summary>
    /// Hash is computed once, so SetTrigger avoids a string lookup on each call.
    /// </summary>
    private int ANIM_COMPLETE = Animator.StringToHash("Complete");

    private cSpeedString m_TimerText = new cSpeedString(32);

    public void OnAwake()
    {
        Main.ChallengeScreen = this;    
    }

    private void OnEnable()
    {
        // Players with fewer completed games than the configured threshold see neither panel, and
        // RefreshChallengeUI is not run.
        if( Main.SaveDataStats.GetStatAsInt(cSaveDataComponent_Stats.eStats.GAMES_COMPLETED, cSaveDataComponent_Stats.eStatType.SAVE_STAT ) < Main.CatStackManager.m_Configuration.m_nCompletedRunsBeforeInitialChallenges )
        {
            m_ChallengesInProgressHolder.SetActive( false );
            m_ChallengesRefreshingHolder.SetActive( false );
            return;
        }

        //Refresh our challenges
        if ( !Main.ChallengeManager.HasChallenges() && DateTime.Now > Main.SaveDataPlayer.GetChallengeRefreshTime())
        {
            // New challenges are requested only when none remain and the saved refresh time has
            // passed, so reopening the screen early keeps the countdown.
            Main.ChallengeManager.RefreshChallenges();
        }
        RefreshChallengeUI();
    }

    public void RefreshChallengeUI()
    {
        // Always true, so the comparisons against it below reduce to the plain flag values.
        bool t_bScreensAllowVideos = true;

        //Display the challenges in progress
        bool t_HasChallenges = Main.ChallengeManager.HasChallenges();
        bool t_bAbbreviate = false;

        if (t_HasChallenges)
        {
            m_ChallengesInProgressHolder.SetActive(true);
            m_ChallengesRefreshingHolder.SetActive(false);

            m_ChallengeText.SetText(Main.ChallengeManager.GetCurrentChallengeString(0));

            if (Main.ChallengeManager.DisplayCurrentChallengeProgressBar(0))
            {
                m_ProgressBarHolder.gameObject.SetActive(true);
                double t_dChallengeCurrentProgress = Main.ChallengeManager.GetCurrentChallengeProgress(0);
                int t_nChallengeQuantity = Main.ChallengeManager.GetCurrentChallengeQuantity(0);
                // Progress is capped at a full bar. For example, 12 of 10 gives 1.2, which is
                // shown as 1.
                m_ProgressBar.value = Mathf.Min(1.0f, (float)(t_dChallengeCurrentProgress / t_nChallengeQuantity));
            }
            else
            {
                m_ProgressBarHolder.gameObject.SetActive(false);
            }

            //Show/hide collect and skip
            bool t_bComplete = Main.ChallengeManager.GetCurrentChallengeComplete(0);

            // Collect and skip are offered only on the title screen or while a popup is shown.
            bool t_bShowUIElements = Main.GameManager.m_State == cGameManager.eState.TITLE_SCREEN || Main.GameManager.m_State == cGameManager.eState.SHOWING_POPUP;

            //Hide the UI elements for tutorials
            if (Main.UIManager.GetPageShownCount(cPage.ePage.RESULTS_SCREEN) == 0)
            {
                // Before the results screen has ever been shown, an active unlock or gift box page
                // hides the buttons and marks the panel to play its Complete trigger below.
                if (Main.UIManager.IsPageActive(cPage.ePage.UNLOCK_SCREEN) || Main.UIManager.IsPageActive(cPage.ePage.GIFT_BOX_SCREEN))
                {
                    t_bShowUIElements = false;
                    t_bAbbreviate = true;
                }
            }

            //Do we unlock skip video
            bool t_bCompletedFTUEChallenges = Main.SaveDataPlayer.GetTotalChallengesComplete() >= Main.GameConfig.m_nFTUEChallenges.Length;
            
            //Show/hide UI elements (Challenge should always be shown during results)
            m_CollectButton.SetActive(t_bComplete && t_bShowUIElements == t_bScreensAllowVideos);
            // The skip video appears only for an incomplete challenge while the buttons are
            // allowed, and only once completed challenges reach the length of the FTUE list.
            m_SkipVideoController.Show(!t_bComplete && t_bShowUIElements != false && t_bCompletedFTUEChallenges == t_bScreensAllowVideos);
        }
        else
        {
            m_ChallengesInProgressHolder.SetActive(false);
            m_ChallengesRefreshingHolder.SetActive(true);

            // The refresh video is offered only on the title screen.
            bool t_CanShowRefreshVideo = Main.GameManager.m_State == cGameManager.eState.TITLE_SCREEN;
            m_RefreshVideoController.Show(t_CanShowRefreshVideo);
        }

        // The Complete trigger fires outside the title screen and popups, or in the tutorial case
        // flagged above.
        if( (Main.GameManager.m_State != cGameManager.eState.TITLE_SCREEN && Main.GameManager.m_State != cGameManager.eState.SHOWING_POPUP) || t_bAbbreviate)
            m_ChallengeHolderAnimator.SetTrigger(ANIM_COMPLETE);
    }

    private void Update()
    {
        // The countdown is computed only while the refreshing panel is visible.
        if (!m_ChallengesRefreshingHolder.activeSelf)
            return;

        m_ChallengeTimeSpan = Main.SaveDataPlayer.GetChallengeRefreshTime() - DateTime.Now;
        if (m_ChallengeTimeSpan.TotalSeconds != m_TimerSeconds)
        {
            m_TimerSeconds = m_ChallengeTimeSpan.TotalSeconds;
            // Splits the remaining seconds into parts. For example, 3725.4 s gives 5 seconds, then
            // 2 minutes, then 1 hour. Hours are not wrapped, so 30 hours shows as 30.
            int t_Seconds = (int)m_TimerSeconds % 60;
            m_TimerSeconds -= t_Seconds;
            int t_Minutes = ((int)m_TimerSeconds / 60) % 60;
            m_TimerSeconds -= t_Minutes * 60;
            int t_Hours = (int)m_TimerSeconds / 3600;

            string RefreshTimeString = I2.Loc.ScriptLocalization.UI_ChallengeScreen.NewChallenges;
            // Each placeholder is replaced with a two-digit value; any placeholder the template
            // lacks is simply left out.
            RefreshTimeString = RefreshTimeString.Replace("{Hours}", t_Hours.ToString("D2"));
            RefreshTimeString = RefreshTimeString.Replace("{Mins}", t_Minutes.ToString("D2"));
            RefreshTimeString = RefreshTimeString.Replace("{Secs}", t_Seconds.ToString("D2"));

            m_ChallengesRefreshingTimer.SetText(RefreshTimeString);
        }
    }
}
