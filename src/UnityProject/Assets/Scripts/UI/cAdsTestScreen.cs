/*
 * Debug panel that queries the ad framework interface about once per second of unscaled time. It
 * writes interstitial, rewarded video and banner status into separate text fields. A single reused
 * StringBuilder is cleared before each section, so each field's text is built on its own. Nothing
 * updates while the interface is not set.
 */
using TMPro;
using System.Text;
using UnityEngine;

public class cAdsTestScreen : MonoBehaviour
{
    public TextMeshProUGUI m_StatInfo_Interstitial;
    public TextMeshProUGUI m_StatInfo_Videos;
    public TextMeshProUGUI m_StatInfo_Banners;
    public TextMeshProUGUI m_StatInfo_FFMessage;
    public TextMeshProUGUI m_StatInfo_Misc;
    
    /// <summary>
    /// Accumulates unscaled time, so the refresh rate is unaffected by the time scale, even at a
    /// time scale of zero.
    /// </summary>
    private float m_UpdateTimer;

    private StringBuilder m_StringBuilder = new StringBuilder(512);

    //----------------------------------------------------------
    private void Update()
    {
        m_UpdateTimer += Time.unscaledDeltaTime;
        if (m_UpdateTimer < 1.0f)
        {
            return;
        }
        // Reset to zero rather than reduced by one second, so any overshoot is dropped and
        // refreshes are at least a second apart.
        m_UpdateTimer = 0.0f;

        // Unity object check; a missing or destroyed interface skips the whole refresh.
        if (Main.AdFrameworkInterface)
        {
            //Interstitial Data
            int t_InterstitialTimeLeft = Main.AdFrameworkInterface.GetInterstitialAvailableTime("TestAd");
            // Interstitial queries that take a name use TestAd, while the video queries below use
            // Continue.
            int t_InterstitialBlockTime = Main.AdFrameworkInterface.GetInterstitialBlockTime();
            bool t_InterstitialPaymentBlock = Main.AdFrameworkInterface.GetInterstitialPaymentBlock();
            int t_InterstitialSkipCount = Main.AdFrameworkInterface.GetInterstitialSkipCount("TestAd");
            int t_InterstitialsRemaining = Main.AdFrameworkInterface.GetInterstitialsRemaining("TestAd");
            bool t_CachedInterstitial = Main.AdFrameworkInterface.HasInterstitialCache();

            // Cleared before each section because the same builder serves every field.
            m_StringBuilder.Clear();
            m_StringBuilder.AppendFormat("Payment blocked: {0}\n", t_InterstitialPaymentBlock ? "true" : "false");
            m_StringBuilder.AppendFormat("Skip count; {0}\n", t_InterstitialSkipCount);
            m_StringBuilder.AppendFormat("Block time: {0}\n", t_InterstitialBlockTime);
            m_StringBuilder.AppendFormat("Available time: {0}\n", t_InterstitialTimeLeft);
            m_StringBuilder.AppendFormat("Remaining: {0} Cached: {1}", t_InterstitialsRemaining, t_CachedInterstitial ? "true" : "false");

            // ToString copies the built text, so clearing the builder for the next section does
            // not change this field.
            m_StatInfo_Interstitial.text = m_StringBuilder.ToString();

            //Video Data
            bool t_CanShowVideos = Main.AdFrameworkInterface.CanShowRewardedVideo("Continue");
            int t_VideoTimeLeft = Main.AdFrameworkInterface.GetRewardedVideoAvailableTime("Continue");
            int t_VideosRemaining = Main.AdFrameworkInterface.GetRewardedVideosRemaining("Continue");
            bool t_CachedReward = Main.AdFrameworkInterface.HasRewardedVideoCache();


            m_StringBuilder.Clear();
            m_StringBuilder.AppendFormat("Can show: {0}\n", t_CanShowVideos ? "true" : "false");
            m_StringBuilder.AppendFormat("Available time: {0}\n", t_VideoTimeLeft);
            m_StringBuilder.AppendFormat("Remaining: {0} Cached: {1}", t_VideosRemaining, t_CachedReward ? "true" : "false");

            m_StatInfo_Videos.text = m_StringBuilder.ToString();

            //Banner Data
            int t_BannerBlockTime = Main.AdFrameworkInterface.GetBannerBlockTime();
            bool t_BannerPaymentBlock = Main.AdFrameworkInterface.GetBannerPaymentBlock();

            m_StringBuilder.Clear();
            m_StringBuilder.AppendFormat("Payment blocked: {0}\n", t_BannerPaymentBlock ? "true" : "false");
            m_StringBuilder.AppendFormat("Block time: {0}", t_BannerBlockTime);

            m_StatInfo_Banners.text = m_StringBuilder.ToString();

            //FF Message Data
            bool t_FFShowing = false;
            bool t_FFCached = false;


            m_StringBuilder.Clear();
            m_StringBuilder.AppendFormat("Can show: {0}\n", t_FFShowing ? "true" : "false");
            m_StringBuilder.AppendFormat("Cached: {0}", t_FFCached ? "true" : "false");

            m_StatInfo_FFMessage.text = m_StringBuilder.ToString();

            //Misc Data
            m_StatInfo_Misc.text = string.Empty;
        }

    }
}
