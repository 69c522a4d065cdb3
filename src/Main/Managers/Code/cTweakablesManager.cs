using System.Collections.Generic;
using ElneRex.RemoteData;

using UnityEngine;

// Tweakables manager class.
// It gathers all tweakables and distributes them between classes
// it also provides ram permanent storage for most of the tweakables in the game
// ie if a class logic requires a remote variable that depends on something else
// prefer loading it through the tweakables manager so that we avoid hitting the remote variables directly

// nomenclature: 
// make a clear separation from the memory storage in Ram & the remote data variables
//    > remote variable: "QualitySettingLow" 
//    > RAM variable: "m_FloatQualitySettingLow"

///////////////////////////////////////////////////////////////////////////

/// <summary>
/// Game Tweakables Manager
/// </summary>
public class cTweakablesManager : MonoBehaviour
{
    // Rate me
    [Header("Rate Me")]
    public int m_NumberOfRunsForRateMe = 5;
    /// <summary>
    /// These inspector values are the fallbacks. onRemoteDataProcessed passes each current value as
    /// the default, so a key missing from the remote data leaves it unchanged.
    /// </summary>
    public int m_ScoreToBeReachedBeforeRateMe = 10;

    //FF Message
    [Header("FF Message")]
    public int m_NumberOfRunsBeforeFFMessage;
    public int m_NumberOfSessionsBeforeFFMessage = 1;
    public int m_NumberOfPostUpdateSessionsBeforeFFMessage = 1;

    //Lockers
    [Header("Lockers")]
    public int m_NumberOfLockerLossesToCheat = 5;

    //Ads
    [Header("Ads")]
    public int m_DisableAdsPopupTime = 300;
    public int m_nWatchToContinueAllowedCount = 1;
    public int m_nNumberOfRunsBeforeFirstInterstitial = 8;
    public int m_nNumberOfRunsBeforeFirstBanner;
    public int m_nNumberOfSessionsBeforeFirstBanner;

    //Free Gift
    public enum eFreeGiftType
    {
        COINS,
        LOCKER_KEYS
    }

    [Header("Free Coins")]
    public int m_FreeCoinsFirstThreshold = 10;
    public int m_FreeCoinsWatchedOneVideoThreshold = 3;
    public int m_FreeCoinsContinuingThreshold = 5;

    //Coins Store
    [Header("Coins Store")]
    public int m_nInitialCoins = 5;

    //Android Performance
    [Header("Android Performance")]
    [DebugMenuField("Performance", "AndroidLowDeviceScore")]
    public float m_fAndroidLowDeviceScore = 17.0f;
    [DebugMenuField("Performance", "AndroidHighDeviceScore")]
    public float m_fAndroidHighDeviceScore = 19.5f;

    [System.Serializable]
    public struct sFreeGiftItem
    {
        public eFreeGiftType eFreeGiftType;
        public int m_nQuantity;

        /// <summary>
        /// Chance is a percentage, 0 to 100.
        /// </summary>
        [Range(0.0f, 100.0f)]
        public float m_fChance;
    }

    public List<string> m_CoinPacksOnSale = new List<string>();

    private List<ITweakable> m_TweakablesToUpdate = new List<ITweakable>();

    private bool m_bRemoteDataProcessed;

    public bool HasRemoteDataBeenProcessed
    {
        get
        {
            return m_bRemoteDataProcessed;
        }
    }
    /// <summary>
    /// Store item ID to sale percentage. Only values above zero are stored, so 0 from IsItemOnSale
    /// means no sale.
    /// </summary>
    private Dictionary<string, int> m_ItemsOnSale = new Dictionary<string, int>();
    private Dictionary<string, bool> m_BestValueItems = new Dictionary<string, bool>();
    private Dictionary<string, bool> m_BestSellerItems = new Dictionary<string, bool>();

    /// <summary>
    /// Loading screen time per quality level, refilled on every remote data pass.
    /// </summary>
    private Dictionary<cQualityManager.eQuality, float> m_QualityTimer = new Dictionary<cQualityManager.eQuality, float>();

    /// <summary>
    /// Maps remote variable names to store item IDs. RemovedAds and CoinDoubler are read without a
    /// key check, so both entries must stay.
    /// </summary>
    private Dictionary<string, string> m_RemoteVariableToSoomlaID = new Dictionary<string, string>() {
        {"RemovedAds", "remove_adverts_01"},
        { "CoinDoubler", "coin_doubler_01"}
    };

    private void Awake()
    {
        Main.TweakablesManager = this;
    }

    private void Start()
    {
        // Stays false until a tweakables data set has been processed. HasRemoteDataBeenProcessed
        // tells remote values apart from inspector defaults.
        m_bRemoteDataProcessed = false;

        //Get Tweakables
        cRemoteDataManager.RegisterComponent(onRemoteDataProcessed, "tweakables");

        //Get Tweakables if already loaded
        cRemoteData TweakablesRemoteData = Main.RemoteDataManager.GetRemoteDataSetWithName("tweakables");

        // The data set may have loaded before this Start registered the callback, so it is
        // processed now to avoid missing it. If the callback also fires, repeating the processing
        // gives the same result, because every collection is cleared first.
        if (TweakablesRemoteData != null)
        {
            onRemoteDataProcessed(TweakablesRemoteData, "tweakables");
        }
    }

    void OnDestroy()
    {
        // Unregister so the remote data manager does not call into this destroyed component.
        cRemoteDataManager.UnregisterComponent(onRemoteDataProcessed);
    }

    /// <summary>
    /// Register Tweakable
    /// </summary>
    /// <param name="usingTweakable">Tweakable usign the tweakables to host them for rendering</param>
    public void RegisterForTweakablesUpdate(ITweakable usingTweakable)
    {
        //Add Tweakable
        m_TweakablesToUpdate.Add(usingTweakable);

        //Update Tweakable
        usingTweakable.UpdateTweakables();
    }

    /// <summary>
    /// Updates all registered tweakalbes in advance of new remote can data received
    /// </summary>
    private void UpdateTweakables()
    {
        // Count is read once. A tweakable registered during this loop was already updated by
        // RegisterForTweakablesUpdate, which calls it immediately, using inspector defaults if
        // remote data has not arrived yet.
        int count = m_TweakablesToUpdate.Count;

        for (int c = 0; c < count; c++)
        {
            m_TweakablesToUpdate[c].UpdateTweakables();
        }
    }

    /// <summary>
    /// Called when the tweakables remote variables are updated/processed (locally) from remote load
    /// </summary>
    /// <param name="remoteData"></param>
    /// <param name="crcName"></param>
    public void onRemoteDataProcessed(cRemoteData remoteData, string crcName)
    {
        // Other data sets may arrive through the same callback; only "tweakables" is handled. The
        // processed flag is set before registered tweakables are refreshed, so they already see it
        // as true.
        if (string.Compare(crcName, "tweakables") == 0)
        {
            //Get Tweakables Node
            System.Xml.XmlNode root = remoteData.GetNodeFromXML(crcName, null);

            //Sales
            m_ItemsOnSale.Clear();

            remoteData.AddTweakableHeader("-----Tweakable Values-----");
            remoteData.AddTweakableHeader("<<Sales>>");

            // percentage for removing ads:
            int saleValue = remoteData.GetIntFromXml("RemovedAds", root, 0);
            // Dictionary.Add throws on a duplicate key; the Clear above keeps repeated processing
            // from failing.
            if (saleValue > 0)
            {
                m_ItemsOnSale.Add(m_RemoteVariableToSoomlaID["RemovedAds"], saleValue);
            }

            // percentage for VIP:
            saleValue = remoteData.GetIntFromXml("VIP_Pass", root, 0);
            // Guarded because the mapping may have no VIP_Pass entry; without the check the lookup
            // would throw.
            if (saleValue > 0 && m_RemoteVariableToSoomlaID.ContainsKey("VIP_Pass"))
            {
                m_ItemsOnSale.Add(m_RemoteVariableToSoomlaID["VIP_Pass"], saleValue);
            }

            // percentage for Coin Doubler
            saleValue = remoteData.GetIntFromXml("CoinDoubler", root, 0);
            if (saleValue > 0)
            {
                m_ItemsOnSale.Add(m_RemoteVariableToSoomlaID["CoinDoubler"], saleValue);
            }

            //Best Value items
            m_BestValueItems.Clear();
            m_BestSellerItems.Clear();

            //Rate Me
            remoteData.AddTweakableHeader("<<Rate Me>>");

            // Each read passes the current value as default, so a missing key keeps the inspector
            // or previously fetched value.
            m_NumberOfRunsForRateMe = remoteData.GetIntFromXml("numberOfRunsForRateMe", root, m_NumberOfRunsForRateMe);
            m_ScoreToBeReachedBeforeRateMe = remoteData.GetIntFromXml("scoreToBeReachedBeforeRateMe", root, m_ScoreToBeReachedBeforeRateMe);

            //FF Message
            remoteData.AddTweakableHeader("<<FF Message>>");

            m_NumberOfRunsBeforeFFMessage = remoteData.GetIntFromXml("FFMessageAfterRuns", root, m_NumberOfRunsBeforeFFMessage);
            m_NumberOfSessionsBeforeFFMessage = remoteData.GetIntFromXml("FFMessageAfterSessions", root, m_NumberOfSessionsBeforeFFMessage);
            m_NumberOfPostUpdateSessionsBeforeFFMessage = remoteData.GetIntFromXml("FFMessageAfterUpdateSessions", root, m_NumberOfPostUpdateSessionsBeforeFFMessage);

            //Lockers
            remoteData.AddTweakableHeader("<<Lockers>>");
            m_NumberOfLockerLossesToCheat = remoteData.GetIntFromXml("NumberOfLockerLossesToCheat", root, m_NumberOfLockerLossesToCheat);

            //FreeCoins
            remoteData.AddTweakableHeader("<<Free Coins>>");
            m_FreeCoinsFirstThreshold = remoteData.GetIntFromXml("FreeCoinsFirstThreshold", root, m_FreeCoinsFirstThreshold);
            m_FreeCoinsWatchedOneVideoThreshold = remoteData.GetIntFromXml("FreeCoinsWatchedOneVideoThreshold", root, m_FreeCoinsWatchedOneVideoThreshold);
            m_FreeCoinsContinuingThreshold = remoteData.GetIntFromXml("FreeCoinsContinuingThreshold", root, m_FreeCoinsContinuingThreshold);

            //Coins Store
            m_nInitialCoins = remoteData.GetIntFromXml("initialCoins", root, m_nInitialCoins);

            //Ads
            remoteData.AddTweakableHeader("<<Ads>>");

            m_DisableAdsPopupTime = remoteData.GetIntFromXml("disableAdsPopupTime", root, m_DisableAdsPopupTime);
            m_nNumberOfRunsBeforeFirstInterstitial = remoteData.GetIntFromXml("numberOfRunsBeforeFirstInterstitial", root, m_nNumberOfRunsBeforeFirstInterstitial);
            m_nNumberOfRunsBeforeFirstBanner = remoteData.GetIntFromXml("numberOfRunsBeforeFirstBanner", root, m_nNumberOfRunsBeforeFirstBanner);
            m_nNumberOfSessionsBeforeFirstBanner = remoteData.GetIntFromXml("numberOfSessionsBeforeFirstBanner", root, m_nNumberOfSessionsBeforeFirstBanner);

            //Watch To Continue
            remoteData.AddTweakableHeader("<<Continue Game>>");
            m_nWatchToContinueAllowedCount = remoteData.GetIntFromXml("watchToContinueAllowedCount", root, m_nWatchToContinueAllowedCount);

            //Performance
            m_fAndroidLowDeviceScore = remoteData.GetFloatFromXml("AndroidLowDeviceScore", root, m_fAndroidLowDeviceScore);
            m_fAndroidHighDeviceScore = remoteData.GetFloatFromXml("AndroidHighDeviceScore", root, m_fAndroidHighDeviceScore);

            // setup quality timers:
            float lowQualityTimer = remoteData.GetFloatFromXml("loadingLowTimer", root, 0f);
            float medQualityTimer = remoteData.GetFloatFromXml("loadingMediumTimer", root, 0f);
            float highQualityTimer = remoteData.GetFloatFromXml("loadingHighTimer", root, 0f);

            // Unlike the values above, the timers default to 0, so a missing key gives 0 rather
            // than the previous value. Clear comes first because Add throws for a key already
            // present.
            m_QualityTimer.Clear();
            m_QualityTimer.Add(cQualityManager.eQuality.LOW, lowQualityTimer);
            m_QualityTimer.Add(cQualityManager.eQuality.MEDIUM, medQualityTimer);
            m_QualityTimer.Add(cQualityManager.eQuality.HIGH, highQualityTimer);

            //Done updating tweakables
            m_bRemoteDataProcessed = true;

            //Update Tweakables
            UpdateTweakables();
        }
    }

    /// <summary>
    /// Check if item with Soomla ID is one sale...
    /// </summary>
    /// <param name="soomlaID"></param>
    /// <returns></returns>
    public int IsItemOnSale(string soomlaID)
    {
        // Returns the sale percentage, or 0 for an item not on sale or before remote data is
        // processed.
        if (m_ItemsOnSale.ContainsKey(soomlaID))
        {
            return m_ItemsOnSale[soomlaID];
        }

        return 0;
    }


    /// <summary>
    /// Check if the item is the best value...
    /// </summary>
    /// <param name="soomlaID"></param>
    /// <returns></returns>
    public bool IsBestValueItem(string soomlaID)
    {
        return m_BestValueItems.ContainsKey(soomlaID) && m_BestValueItems[soomlaID];
    }


    /// <summary>
    /// Check if the item is a best seller...
    /// </summary>
    /// <param name="soomlaID"></param>
    /// <returns></returns>
    public bool IsBestSellerItem(string soomlaID)
    {
        return m_BestSellerItems.ContainsKey(soomlaID) && m_BestSellerItems[soomlaID];
    }

    /// <summary>
    /// Return the value of how long loading screen should be showing on a current device performance:
    /// </summary>
    /// <returns></returns>
    public float GetQualityRemoteTimer(cQualityManager.eQuality settings)
    {
        // Returns 0 before remote data is processed and also when the remote value is missing.
        if (m_QualityTimer.ContainsKey(settings))
        {
            return m_QualityTimer[settings];
        }

        return 0f;
    }
}
