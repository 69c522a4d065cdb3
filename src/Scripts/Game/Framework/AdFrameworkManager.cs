/*
 * Connects the game to an ad network interface. Requests to show interstitials, rewarded videos
 * and offer walls go out through that interface; when one opens, input is blocked, and
 * interstitial outcomes are sent to analytics. Native callbacks arrive as strings, and reward and
 * banner messages are parsed as JSON. Rewards go into a per-currency table that the game reads and
 * empties through GetLastReward. When a rewarded video cannot be shown, a location's fallback JSON
 * can start a timed fallback, and CompleteFallback writes its result into the same table. On Start
 * a named remote data set is linked and its JSON is pushed to the interface, and it is pushed
 * again each time that set is reported processed.
 */
using System;
using System.Collections.Generic;
using ElneRex;
using UnityEngine;
using Facebook.MiniJSON;

public class AdFrameworkManager : MonoBehaviour
{
    /// <summary>
    /// Stays null unless LinkRemoteData finds a set named m_RemoteDataName; while null, no callback
    /// is registered and no remote JSON reaches the interface.
    /// </summary>
    private ElneRex.RemoteData.cRemoteData m_RemoteData = null;
    public string m_RemoteDataName = "";
    /// <summary>
    /// Set by RewardQueuedCallBack and cleared by the next reward-given callback, so a non-null
    /// value means a reward was queued but not yet given.
    /// </summary>
    private string m_QueuedString = null;
    private bool m_AdHasAudio = false;

    private bool m_BannerAdShowing = false;

    /// <summary>
    /// Result of CheckVideoAvailability: VIDEO if the interface can show a rewarded video now,
    /// FALLBACK if only a fallback configuration exists for the location, NONE otherwise.
    /// </summary>
    public enum eVideoAvailability
    {
        VIDEO,
        FALLBACK,
        NONE,
    }

    private string m_FallbackCurrency = "";
    private int m_FallbackReward = 1;
    /// <summary>
    /// Filled by AttemptFallback and cleared by CompleteFallback; while true, IsActive reports
    /// true, so ShowRewardedVideo refuses to start another video.
    /// </summary>
    private bool m_FallbackActive = false;

    /// <summary>
    /// Overwritten by each successful AttemptFallback; a "time" entry in the fallback JSON replaces
    /// this starting value.
    /// </summary>
    [HideInInspector]
    public int m_FallbackTime = 30;

    /// <summary>
    /// Set to -1 by AttemptFallback when the fallback JSON has no "cost" entry.
    /// </summary>
    [HideInInspector]
    public int m_FallbackSkipCost = 0;

    [HideInInspector]
    public string m_FallbackSkipCurrency = "";

    /// <summary>
    /// One pending reward; m_Error carries the "error" value from the reward message, or zero when
    /// the message has none.
    /// </summary>
    private struct sRewardData
    {
        public int m_Amount;
        public int m_Error;
    }

    /// <summary>
    /// Keyed by currency, so a second reward for the same currency overwrites one not yet
    /// collected; GetLastReward removes entries as it reads them.
    /// </summary>
    IDictionary<string, sRewardData> m_Rewards = new Dictionary<string, sRewardData>();

    public AdFrameworkInterface m_AdNetworkInterface;

    /// <summary>
    /// Unity runs every Awake before any Start, so other components can reach this instance through
    /// Main in their own Start.
    /// </summary>
    void Awake()
    {
        Main.AdFrameworkManager = this;
    }

    // Use this for initialization
    void Start()
    {
        LinkRemoteData();
    }

    void TestFakeData()
    {
        m_AdNetworkInterface.SetNewData("{\"ads\":{\"locations\":[\"Startup\",\"Results\"],\"networks\":[\"fyber\",\"chartboost\"], \"premium\":[\"currency_coins\", \"currency_microfilms\"],\"nonpremium\":{\"exact_coins\":1234,\"exact_microfilms\":2}, \"adsstart\":0,\"adstimer\":10,\"noadspaid\":1}}");
    }

    /// <summary>
    /// Stores the reward for later collection, replacing any uncollected reward in the same
    /// currency.
    /// </summary>
    void SetupReward(string currency, int amount, int error)
    {
        sRewardData reward = new sRewardData();
        reward.m_Amount = amount;
        reward.m_Error = error;
        m_Rewards[currency] = reward;

        // An "offerwall_gems" reward forces an immediate save when player save data is loaded; if
        // not, the entry just stays in the table until the game collects it.
        if (currency == "offerwall_gems")
        {
            if ((Main.SaveDataComponentPlayer != null) && (Main.SaveDataComponentPlayer.GetSaveData() != null))
            {
                // force a save immediately when a gem reward is received and the save data exists
                Main.SaveDataManager.SaveGame(Main.SaveDataComponentPlayer);
            }
            else
            {
                Debug.Log("Offer wall gem reward received before save data is ready.  Will be collected later.");
            }
        }
    }

    /// <summary>
    /// Read-and-remove: after a reward of 50 "coins", the first call gives amount 50 and error 0,
    /// and a second call gives 0 and 0, the same as a currency that was never rewarded.
    /// </summary>
    public void GetLastReward(string currency, out int amount, out int error)
    {
        sRewardData reward;
        if (m_Rewards.TryGetValue(currency, out reward))
        {
            amount = reward.m_Amount;
            error = reward.m_Error;
            m_Rewards.Remove(currency);
        }
        else
        {
            amount = 0;
            error = 0;
        }
    }

    /// <summary>
    /// Needs a non-empty name and an existing remote data manager. It registers only when the set
    /// is found, then pushes the current JSON at once so the interface does not wait for the first
    /// processing callback.
    /// </summary>
    void LinkRemoteData()
    {
        if ((m_RemoteDataName.Length > 0) && Main.RemoteDataManager)
            m_RemoteData = Main.RemoteDataManager.GetRemoteDataSetWithName(m_RemoteDataName);

        if (m_RemoteData != null)
        {
            Debug.Log("Registering for remote data callback");
            ElneRex.RemoteData.cRemoteDataManager.RegisterComponent(OnRemoteDataProcessed, m_RemoteDataName);

            //Update adFramework
            UpdateAdFrameworkWithNewData();
        }
    }

    public void OnRemoteDataProcessed(ElneRex.RemoteData.cRemoteData remoteData, string crcName)
    {
        // Runs the update only when the reported name matches this component's set.
        if (string.Compare(crcName, m_RemoteDataName) == 0)
        {
            Debug.Log("Received callback as remote data has been processed - update the adFramework!");

            //Update adFramework
            UpdateAdFrameworkWithNewData();
        }
    }

    void UpdateAdFrameworkWithNewData()
    {
        if (m_RemoteData != null)
        {
            m_AdNetworkInterface.SetNewData(m_RemoteData.GetJsonString());
        }
    }

    public void RewardQueuedCallBack(string message)
    {
        m_QueuedString = message;
    }

    /// <summary>
    /// Each top-level key other than "extra" and "error" is taken as the currency. For
    /// {"coins":25,"error":0} this gives currency "coins", amount 25 and error 0. With several
    /// currency keys, the last one enumerated wins.
    /// </summary>
    public void RewardGivenCallBack(string message)
    {
        Debug.Log("AdFramework - reward given callback - message: " + message);

        // On a parse failure it returns early, so the queued string and audio flag keep their
        // values.
        var dictionary = Json.Deserialize(message) as Dictionary<string, object>;
        if (dictionary == null)
        {
            Debug.LogWarning("AdFramework - failed to parse reward message.");
            return;
        }

        double rewardAmount = 0;
        int error = 0;
        string currency = string.Empty;

        foreach (String key in dictionary.Keys)
        {
            if (String.Equals(key, "extra"))
            {
                //Ignore this at this point in time - may be useful info in future??
            }
            else if (String.Equals(key, "error"))
            {
                error = System.Convert.ToInt32(dictionary["error"]);
            }
            else
            {
                currency = key;
                // The amount is read as a double and cast to int when stored, so 2.9 becomes 2.
                rewardAmount = System.Convert.ToDouble(dictionary[key]);
            }
        }

        Debug.Log("AdFramework - reward - currency = " + currency + " amount = " + rewardAmount + " - error = " + error);

        SetupReward(currency, (int)rewardAmount, error);
        // Clears the queued marker and audio flag so they don't carry over to the next advert.
        m_QueuedString = null;
        m_AdHasAudio = false;
    }

    public void AdvertHasAudioCallBack(string message)
    {
        // Only the exact message "1" means the advert has audio; the event fires on every call,
        // including the false case.
        m_AdHasAudio = (message == "1") ? true : false;
        AdvertsHaveAudio(m_AdHasAudio);
    }
    public bool DoesAdvertHaveAudio()
    {
        return m_AdHasAudio;
    }
    /// <summary>
    /// Starts as an empty delegate so invoking it needs no null check; listeners attach with +=.
    /// </summary>
    public static System.Action<bool> AdvertsHaveAudio =
        delegate (bool a) { };


    /// <summary>
    /// The showing flag is reset first, so a missing or malformed message reports no banner, not at
    /// the top, with height 0. The event fires in every case.
    /// </summary>
    public void BannerAdvertOpenedCallback(string message)
    {
        m_BannerAdShowing = false;
        bool topOfScreen = false;
        int height = 0;

        var dictionary = Json.Deserialize(message) as Dictionary<string, object>;
        if (dictionary != null && dictionary.ContainsKey("banners"))
        {
            var banner_dictionary = dictionary["banners"] as Dictionary<string, object>;
            if (banner_dictionary != null)
            {
                if (banner_dictionary.ContainsKey("showing"))
                {
                    // Any non-zero value counts as true.
                    m_BannerAdShowing = System.Convert.ToInt32(banner_dictionary["showing"]) == 0 ? false : true;
                }
                if (banner_dictionary.ContainsKey("top"))
                {
                    topOfScreen = System.Convert.ToInt32(banner_dictionary["top"]) == 0 ? false : true;
                }
                if (banner_dictionary.ContainsKey("height"))
                {
                    height = System.Convert.ToInt32(banner_dictionary["height"]);
                }
            }
        }

        BannerAdvertOpened(m_BannerAdShowing, topOfScreen, height);
    }

    public bool IsBannerAdvertShowing()
    {
        return m_BannerAdShowing;
    }

    public static System.Action<bool, bool, int> BannerAdvertOpened =
        delegate (bool a, bool b, int c) { };

    public string GetQueuedString()
    {
        return m_QueuedString;
    }

    public bool CanShowInterstitial(string location)
    {
        return m_AdNetworkInterface.CanShowInterstitial(location);
    }

    /// <summary>
    /// Returns false without touching the interface while the game says adverts shouldn't show.
    /// Otherwise it logs the request, then either blocks input and sends a content-view event, or
    /// logs why nothing was shown.
    /// </summary>
    public bool ShowInterstitial(string location)
    {
        if (Main.GameManager.ShouldShowAdverts() == true)
        {
            Main.AnalyticsManager.NewDesignEvent("Interstitial:Requested:" + location);
            bool bIsShown = m_AdNetworkInterface.ShowInterstitial(location);

            if (bIsShown)
            {
                Main.AnalyticsManager.NewDesignEvent("Interstitial:Shown:" + location);
                Main.InputManager.SetInputBlockerActive(cInputManager.InputBlocker.AdFramework, true);

                string eventName = "af_content_view";
                Dictionary<string, string> eventValues = new Dictionary<string, string>();
                eventValues.Add("af_content_type", "Interstitial");
                eventValues.Add("af_content_id", location);
                AppsFlyer.trackRichEvent(eventName, eventValues);
            }
            else
            {
                // Having a cached interstitial that still wasn't shown is logged as Blocked; with
                // no cache it is logged as Unavailable, tagged with the online status.
                if (Main.AdFrameworkInterface.HasInterstitialCache())
                {
                    Main.AnalyticsManager.NewDesignEvent("Interstitial:Blocked:" + location);
                }
                else
                {
                    string onlineStatus = Main.AnalyticsManager.GetOnlineStatusString(Main.RalsaTro.GetOnlineStatus());
                    Main.AnalyticsManager.NewDesignEvent("Interstitial:Unavailable:" + location + ":" + onlineStatus);
                }
                Debug.Log("Skip location for " + location + " = " + Main.AdFrameworkInterface.GetInterstitialSkipCount(location));
                Debug.Log("Interstitial block time = " + Main.AdFrameworkInterface.GetInterstitialBlockTime());
            }
            return bIsShown;
        }
        else
        {
            Debug.Log("AdFramework - Show Interstitial failed - interstitials currently blocked");
            return false;
        }
    }

    /// <summary>
    /// Refuses while an advert or fallback is active. If the video cannot be shown, a successful
    /// AttemptFallback still returns true, so the caller treats the fallback as the video having
    /// started.
    /// </summary>
    public bool ShowRewardedVideo(string location, string strCurrency)
    {
        if (IsActive())
        {
            return false;
        }

        int nTimeSinceLastViewed = m_AdNetworkInterface.GetTimeSinceRewardedVideo();
        bool bIsShown = m_AdNetworkInterface.ShowRewardedVideo(location, strCurrency);
        if (bIsShown)
        {
            Main.InputManager.SetInputBlockerActive(cInputManager.InputBlocker.AdFramework, true);
        }
        else
        {
            // attempt fallback
            if (AttemptFallback(location, strCurrency))
            {
                return true;
            }
        }
        return bIsShown;
    }

    public eVideoAvailability CheckVideoAvailability(string location)
    {
        if (CanShowRewardedVideo(location))
        {
            return eVideoAvailability.VIDEO;

        }

        // Only a non-empty fallback string for the location counts as a fallback; its contents are
        // not parsed here.
        if (!String.IsNullOrEmpty(m_AdNetworkInterface.GetRewardFallbackForLocation(location)))
        {
            return eVideoAvailability.FALLBACK;
        }

        return eVideoAvailability.NONE;
    }

    /// <summary>
    /// For a fallback of {"time":15,"cost":5,"currency":"gems"}, this sets the time to 15, the skip
    /// cost to 5 and the skip currency to "gems". The reward amount comes from the interface's
    /// value for the location. A missing "time" means 30; a time of 0 turns the fallback off and
    /// returns false.
    /// </summary>
    public bool AttemptFallback(string location, string strCurrency)
    {
        string fallback = m_AdNetworkInterface.GetRewardFallbackForLocation(location);

        if (!String.IsNullOrEmpty(fallback))
        {
            try
            {
                var dictionary = Json.Deserialize(fallback) as Dictionary<string, object>;
                if (dictionary != null)
                {
                    int time = 30; // default to 30 as this enables the fallback routine and defaults the most common case of rewarding all video decisions.
                    if (dictionary.ContainsKey("time"))
                    {
                        // If a conversion here or for "cost" throws, the exception is logged and
                        // false is returned, but fields already set above keep their new values.
                        time = System.Convert.ToInt32(dictionary["time"]);
                    }
                    if (time == 0)
                    {
                        // time of zero disables fallback
                        m_FallbackActive = false;
                        return false;
                    }
                    m_FallbackTime = time;
                    m_FallbackSkipCost = -1;
                    m_FallbackSkipCurrency = "";
                    m_FallbackReward = m_AdNetworkInterface.GetRewardValueForLocation(location);

                    // v1.3 introduces skip cost values
                    if (dictionary.ContainsKey("cost"))
                    {
                        m_FallbackSkipCost = System.Convert.ToInt32(dictionary["cost"]);
                    }
                    if (dictionary.ContainsKey("currency"))
                    {
                        // A non-string "currency" value becomes null through the as cast.
                        m_FallbackSkipCurrency = dictionary["currency"] as string;
                    }
                    m_FallbackCurrency = strCurrency;
                    m_FallbackActive = true;    // removing blocking will prompt the hub to hide buttons
                    return true;
                }
            }
            catch (Exception e)
            {
                Debug.Log(e.Message);
            }
        }
        return false;
    }

    /// <summary>
    /// Writes the fallback result into the reward table under the currency saved by
    /// AttemptFallback: the full fallback reward, or 0 when declined. The game then collects it
    /// through GetLastReward like a video reward.
    /// </summary>
    public void CompleteFallback(bool bGiveReward)
    {
        sRewardData reward = new sRewardData();
        reward.m_Amount = (bGiveReward) ? m_FallbackReward : 0;
        reward.m_Error = 0;
        m_Rewards[m_FallbackCurrency] = reward;
        m_FallbackActive = false;
    }

    public bool CanShowRewardedVideo(string location)
    {
        return m_AdNetworkInterface.CanShowRewardedVideo(location);
    }

    public bool ShowOfferWall(string location)
    {
        bool bIsShown = m_AdNetworkInterface.ShowOfferWall(location);

        if (bIsShown)
        {
            Main.InputManager.SetInputBlockerActive(cInputManager.InputBlocker.AdFramework, true);
        }
        return bIsShown;
    }

    public bool CanShowOfferWall(string location)
    {
        return m_AdNetworkInterface.CanShowOfferWall(location);
    }

    /// <summary>
    /// True while the interface reports an advert in progress or a fallback is waiting to complete.
    /// </summary>
    public bool IsActive()
    {
        return m_AdNetworkInterface.IsActive() || m_FallbackActive;
    }

    public bool IsFallbackActive()
    {
        return m_FallbackActive;
    }

    public void SetPaymentMade()
    {
        m_AdNetworkInterface.SetPaymentMade(1);
    }

    /// <summary>
    /// Expects JSON with a "locations" array. An unparsable string gives a NullReferenceException,
    /// a missing key throws KeyNotFoundException, and entries that are not strings become null.
    /// </summary>
    public List<string> GetInterstitialLocations()
    {
        string locations = Main.AdFrameworkInterface.GetInterstitialLocations();
        var dictionary = Json.Deserialize(locations) as Dictionary<string, object>;
        object items = dictionary["locations"];
        List<object> objectList = items as List<object>;
        return objectList.ConvertAll(input => input as string);
    }

    public List<string> GetRewardedVideoLocations()
    {
        string locations = Main.AdFrameworkInterface.GetRewardedVideoLocations();
        var dictionary = Json.Deserialize(locations) as Dictionary<string, object>;
        object items = dictionary["locations"];
        List<object> objectList = items as List<object>;
        return objectList.ConvertAll(input => input as string);
    }

    public List<string> GetBannerLocations()
    {
        string locations = Main.AdFrameworkInterface.GetBannerLocations();
        var dictionary = Json.Deserialize(locations) as Dictionary<string, object>;
        object items = dictionary["locations"];
        List<object> objectList = items as List<object>;
        return objectList.ConvertAll(input => input as string);
    }

    public List<string> GetOfferWallLocations()
    {
        string locations = Main.AdFrameworkInterface.GetOfferWallLocations();
        var dictionary = Json.Deserialize(locations) as Dictionary<string, object>;
        object items = dictionary["locations"];
        List<object> objectList = items as List<object>;
        return objectList.ConvertAll(input => input as string);
    }

    /// <summary>
    /// MiniJSON parses whole numbers as long, which is what the cast of "canshow" relies on; a
    /// non-zero value means it can show, and "msg" goes to testMsg.
    /// </summary>
    public bool TestCanShowInterstitial(string strLocation, ref string testMsg)
    {
        string resp = Main.AdFrameworkInterface.TestCanShowInterstitial(strLocation);
        var dictionary = Json.Deserialize(resp) as Dictionary<string, object>;
        testMsg = (string)dictionary["msg"];
        long test = (long)dictionary["canshow"];
        return test == 0 ? false : true;
    }

    public bool TestCanShowRewardedVideo(string strLocation, ref string testMsg)
    {
        string resp = Main.AdFrameworkInterface.TestCanShowRewardedVideo(strLocation);
        var dictionary = Json.Deserialize(resp) as Dictionary<string, object>;
        testMsg = (string)dictionary["msg"];
        long test = (long)dictionary["canshow"];
        return test == 0 ? false : true;
    }

    public bool TestCanShowBanner(string strLocation, ref string testMsg)
    {
        string resp = Main.AdFrameworkInterface.TestCanShowBanner(strLocation);
        var dictionary = Json.Deserialize(resp) as Dictionary<string, object>;
        testMsg = (string)dictionary["msg"];
        long test = (long)dictionary["canshow"];
        return test == 0 ? false : true;
    }

    public bool TestCanShowOfferWall(string strLocation, ref string testMsg)
    {
        string resp = Main.AdFrameworkInterface.TestCanShowOfferWall(strLocation);
        var dictionary = Json.Deserialize(resp) as Dictionary<string, object>;
        testMsg = (string)dictionary["msg"];
        long test = (long)dictionary["canshow"];
        return test == 0 ? false : true;
    }
}
