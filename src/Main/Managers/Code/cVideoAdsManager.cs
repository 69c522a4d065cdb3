/*
 * Runs rewarded video ads and pays out their rewards. AttemptToWatchVideo records the ad type, the
 * game state to start on success and the page to hide, then asks AdFrameworkManager to show a
 * video using the location and currency strings from a static table. If the request succeeds, the
 * component enables itself so that Update polls each frame. Once the framework goes inactive,
 * Update reads the last reward and takes one of three paths: try a fallback, pay out through
 * GiveVideoReward and start the success state, or show the controlling page again. m_ViewAttempted
 * together with framework activity blocks overlapping requests.
 */
using UnityEngine;
using System.Collections.Generic;
using I2.Loc;

public class cVideoAdsManager : MonoBehaviour
{
    public enum eAdType
    {
        NONE,
        DISABLE_ADS,
        FREE_COINS,
        CONTINUE_GAME,
        LOCKERS,
        DOUBLE_REWARD,
        INVALID_LOCATION,
        FALLBACK_VIDEO,
        TEST_VIDEO,
        SKIP_CHALLENGE,
        REFRESH_CHALLENGES,
        ADDITIONAL_UNLOCK_PRIZE,
        RANDOM_SKIN
    }

    /// <summary>
    /// Set when ShowRewardedVideo succeeds and cleared when Update settles the outcome; IsBusy and
    /// AttemptToWatchVideo read it.
    /// </summary>
    bool m_ViewAttempted;
    cGameManager.eState m_OnSuccessState;
    eAdType m_CurrentAdType;
    cPage.ePage m_ControllingPage;

    struct sAdsData
    {
        public string m_Location;
        public string m_Currency;
        public sAdsData(string location, string currency)
        {
            m_Location = location;
            m_Currency = currency;
        }
    }

    /// <summary>
    /// Only the types listed here can be looked up; for any other type, such as FREE_COINS or
    /// LOCKERS, the indexer throws KeyNotFoundException. TEST_VIDEO shares the Continue location
    /// but has its own currency.
    /// </summary>
    private static Dictionary<eAdType, sAdsData> m_AdsData = new Dictionary<eAdType, sAdsData>()
        {
            {eAdType.NONE, new sAdsData(string.Empty,string.Empty)},
            {eAdType.DISABLE_ADS, new sAdsData("AdsPopup","DisableAds")},
            {eAdType.CONTINUE_GAME, new sAdsData("Continue","Continue")},
            {eAdType.INVALID_LOCATION, new sAdsData("InvalidLoc","InvalidLoc")},
            {eAdType.DOUBLE_REWARD, new sAdsData("Double_Reward","Double_Reward")},
            {eAdType.FALLBACK_VIDEO, new sAdsData("FallbackTest","FallbackTest")},
            {eAdType.TEST_VIDEO, new sAdsData("Continue","Test")},
            {eAdType.SKIP_CHALLENGE, new sAdsData("SkipChallenge","SkipChallenge")},
            {eAdType.REFRESH_CHALLENGES, new sAdsData("RefreshChallenges","RefreshChallenges")},
            {eAdType.ADDITIONAL_UNLOCK_PRIZE, new sAdsData("ExtraPrize","ExtraPrize")},
            {eAdType.RANDOM_SKIN, new sAdsData("UnlockSkin","UnlockSkin")}
        };
        
    /// <summary>
    /// True while the current view is a fallback; it suppresses the watched and not-completed
    /// analytics in Update.
    /// </summary>
    bool m_WasFallback = false;

    private void Awake()
    {
        Main.VideoAdsManager = this;
        // Starts disabled, so Update only polls while a view is in progress.
        this.enabled = false;

        // The handler is removed in OnDestroy so the static event keeps no reference to a
        // destroyed component.
        AdFrameworkManager.AdvertsHaveAudio += AdvertsHaveAudio;
    }

    private void OnDestroy()
    {
        AdFrameworkManager.AdvertsHaveAudio -= AdvertsHaveAudio;
    }

    public bool IsBusy()
    {
        return (Main.AdFrameworkManager.IsActive() || m_ViewAttempted);
    }

    public bool ViewAttempted(eAdType adType)
    {
        return (m_ViewAttempted && m_CurrentAdType == adType);
    }

    void Update()
    {
        // Acts once, on the first frame after the framework stops being active during an attempt.
        if (Main.AdFrameworkManager.IsActive() == false && m_ViewAttempted)
        {
            Main.UIManager.HidePage(cPage.ePage.VIDEO_LOADING_SCREEN);

            int nReward, nError;
            // The reward and error are read for the current ad's currency string.
            Main.AdFrameworkManager.GetLastReward(m_AdsData[m_CurrentAdType].m_Currency, out nReward, out nError);

            // A zero reward with an error triggers a fallback attempt. The early return keeps
            // m_ViewAttempted set when a fallback is shown, so polling resumes on later frames.
            // Otherwise m_ViewAttempted is cleared and ShowNoAdAvailable disables the component.
            if (nReward == 0 && nError != 0)
            {
                Main.AdFrameworkManager.AttemptFallback(m_AdsData[m_CurrentAdType].m_Location, m_AdsData[m_CurrentAdType].m_Currency);
                m_WasFallback = Main.AdFrameworkManager.IsFallbackActive();

                if (m_WasFallback)
                {
                    ShowFallback();
                }
                else
                {
                    ShowNoAdAvailable();
                    m_ViewAttempted = false;
                }

                return;
            }

            if (nReward > 0)
            {
                GiveVideoReward(m_CurrentAdType, nReward);

                if (!m_WasFallback)
                {
                    Main.AnalyticsManager.LogVideoWatched(m_AdsData[m_CurrentAdType].m_Location);
                    Main.SaveDataStats.IncreaseStat(cSaveDataComponent_Stats.eStats.VIDEOS_WATCHED);
                }

                // NONE means stay in the current game state after the reward.
                if (m_OnSuccessState != cGameManager.eState.NONE)
                {
                    Main.GameManager.StartState(m_OnSuccessState);
                }
            }
            else
            {
                if (!m_WasFallback)
                {
                    Main.AnalyticsManager.LogVideoNotComplete(m_AdsData[m_CurrentAdType].m_Location);
                }
                

                // A zero reward without an error counts as not completed; the page hidden in
                // AttemptToWatchVideo is shown again.
                if (m_ControllingPage != cPage.ePage.INVALID)
                {
                    Main.UIManager.ShowPage(m_ControllingPage);
                }
            }

            // Clears the attempt, stops polling and frees assets and memory left over from the ad.
            m_ViewAttempted = false;

            this.enabled = false;

            Resources.UnloadUnusedAssets();

            System.GC.Collect();
        }
    }

    public void GiveVideoReward(eAdType adType, int nReward)
    {
        if (adType == eAdType.DISABLE_ADS)
        {
            // These need to be set separately
            Main.AdFrameworkInterface.SetInterstitialBlockTime(nReward * 60); // minutes to seconds
            Main.AdFrameworkInterface.SetBannerBlockTime(nReward * 60);

            Main.AnalyticsManager.LogAdvertRemovalScreen(cAnalyticsManager.eAdvertRemoval.Video);
        }
        else if (adType == eAdType.FREE_COINS)
        {
            Main.Coins.DepositReward(nReward, "Video Reward");
        }
        else if (adType == eAdType.DOUBLE_REWARD)
        {
            Main.ResultsScreen.OnRewardDoubled();
        }
        else if (adType == eAdType.SKIP_CHALLENGE)
        {
            Main.ChallengeManager.RefreshChallenges();
            Main.ChallengeScreen.RefreshChallengeUI();
        }
        else if (adType == eAdType.REFRESH_CHALLENGES)
        {
            Main.ChallengeManager.RefreshChallenges();
            Main.ChallengeScreen.RefreshChallengeUI();
        }
        else if (adType == eAdType.ADDITIONAL_UNLOCK_PRIZE)
        {
            Main.UnlockScreen.UnlockAdditionalPrize();
        } 
        else if (adType == eAdType.RANDOM_SKIN)
        {
            Main.StoreScreen.OnRewardVideoWatched(nReward);
        }
        else if (adType == eAdType.CONTINUE_GAME)
        {
            if( nReward != 0 ) // Dont log test videos
            {
                Main.AnalyticsManager.LogContinue();
            }

            Main.ContinueScreen.ContinueGame(nReward);
        }
    }

    public void AttemptToWatchVideo(eAdType type, cGameManager.eState onSuccessState, cPage.ePage controllingPage)
    {
        // A request made while busy is ignored with no feedback.
        if (Main.AdFrameworkManager.IsActive() == false && m_ViewAttempted == false)
        {
            Main.AnalyticsManager.NewDesignEvent("Video:Requested:" + m_AdsData[type].m_Location);

            m_CurrentAdType = type;
            m_OnSuccessState = onSuccessState;
            m_ControllingPage = controllingPage;

            m_ViewAttempted = Main.AdFrameworkManager.ShowRewardedVideo(m_AdsData[type].m_Location, m_AdsData[type].m_Currency);

            if (m_ViewAttempted)
            {
                m_WasFallback = Main.AdFrameworkManager.IsFallbackActive();

                if (m_WasFallback)
                {
                    ShowFallback();
                }
                else
                {
                    Main.UIManager.ShowPage(cPage.ePage.VIDEO_LOADING_SCREEN);
                }

                // This page is shown again by Update if the video is not completed.
                if (m_ControllingPage != cPage.ePage.INVALID)
                {
                    Main.UIManager.HidePage(m_ControllingPage);
                }

                // Enabling starts the Update polling that resolves the outcome.
                this.enabled = true;
            }
            else
            {
                ShowNoAdAvailable();
            }
        }
    }

    void ShowNoAdAvailable()
    {
        Main.PopupManager.TryShowPopup(cPopupManager.ePopup.NO_AD_POPUP, true, true);

        if (Main.NoAdScreen != null)
        {
            // The popup is set up with NONE and the unavailable text, unlike ShowFallback, which
            // passes the current ad type.
            Main.NoAdScreen.SetupPopup(eAdType.NONE, I2.Loc.ScriptLocalization.UI_Video.UnavailableDescription);
        }

        // Logs the location of m_CurrentAdType, which AttemptToWatchVideo has already set before
        // the show request.
        Main.AnalyticsManager.LogVideoUnavailable(m_AdsData[m_CurrentAdType].m_Location, string.Empty, 0);
        this.enabled = false;
    }

    void ShowFallback()
    {
        Main.PopupManager.TryShowPopup(cPopupManager.ePopup.NO_AD_POPUP, true, true);
        Main.NoAdScreen.SetupPopup(m_CurrentAdType, I2.Loc.ScriptLocalization.UI_Video_Fallback.Default);
    }

    void AdvertsHaveAudio(bool bHaveAudio)
    {
        if (bHaveAudio)
        {
            // Hides the loading screen as soon as the framework reports that the ad has audio,
            // before the view ends.
            Main.UIManager.HidePage(cPage.ePage.VIDEO_LOADING_SCREEN);
        }
    }

    public static string GetLocation(eAdType type)
    {
        return m_AdsData[type].m_Location;
    }

    public static string GetCurrency(eAdType type)
    {
        return m_AdsData[type].m_Currency;
    }

    /// <summary>
    /// Reflects the most recent attempt; before any attempt m_CurrentAdType is NONE, which maps to
    /// empty strings.
    /// </summary>
    public string GetCurrentLocation()
    {
        return m_AdsData[m_CurrentAdType].m_Location;
    }

    public string GetCurrentCurrency()
    {
        return m_AdsData[m_CurrentAdType].m_Currency;
    }
}
