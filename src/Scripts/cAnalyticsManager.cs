/*
 * Records player, store, advert, social and gameplay analytics and forwards them to GameAnalytics
 * and AppsFlyer. Awake registers the instance on Main and starts a session clock; Start subscribes
 * to store, social and privacy events, and OnDestroy removes the same handlers and writes the
 * session's seconds into the stored play-time total. Every GameAnalytics call goes through the
 * New* wrappers, which drop events until the privacy listener reports consent. Gameplay code calls
 * LogStartPlay, then AddSettledCat for each settled piece and LogCheckpoint at checkpoints; these
 * share the checkpoint accumulators, which LogStartPlay resets. Play time is bucketed into
 * readable ranges so events can be grouped by how long the player has played.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Single scene object that other code reaches through Main.AnalyticsManager, and that
/// cPrivacyHelper notifies of consent changes through IPrivacyListener.
/// </summary>
public class cAnalyticsManager : MonoBehaviour,IPrivacyListener
{

	public bool m_DebugLogging = false;

	DateTime m_StartSessionTime;

	const string PREFS_ANALYTICS_SESSION_COUNT = "prefs_analytics_session_count";
	int m_nSessionCount = 0;

	/// <summary>
	/// Set once the SDK has been initialised, so a second consent never initialises it again.
	/// </summary>
	bool m_GameAnalyticsInitialised = false;
	/// <summary>
	/// Follows the most recent consent answer and gates every New* wrapper; events sent while it is
	/// false are dropped, not queued.
	/// </summary>
	bool m_GameAnalyticsEnabled = false;


	// Checkpoint data
	int m_CurrCheckpointCatCount = 0;
	/// <summary>
	/// Per-checkpoint sums fed by AddSettledCat; LogCheckpoint reports them and then zeroes them.
	/// </summary>
	float m_CurrCheckpointCatPotential = 0;
	float m_CurrCheckpointCatMaxPotential = 0;

	/// <summary>
	/// Whole-run sums; only LogStartPlay resets them, so they keep growing across checkpoints.
	/// </summary>
	int m_TotalCatCount = 0;
	float m_TotalCatPotential = 0;
	float m_TotalCatMaxPotential = 0;

	int m_CurrCheckpoint = 0;
	/// <summary>
	/// Score at the last checkpoint, so LogCheckpoint can work out the score gained since then.
	/// </summary>
	float m_PrevCheckpointScore = 0;

	/// <summary>
	/// Shared by LogAdvertRemovalScreen and LogVideoUnavailable; each clears it first and reads it
	/// with ToString before any other use.
	/// </summary>
	System.Text.StringBuilder m_StringBuilder = new System.Text.StringBuilder(128);

	/// <summary>
	/// Both static events start with an empty delegate, so they can be invoked without a null check
	/// even when nothing has subscribed.
	/// </summary>
	protected static System.Action<Soomla.Store.PurchasableVirtualItem> OnAfterItemPurchasedEvent = delegate { };
	protected static System.Action<string,string,int> OnAfterMarketPurchaseEvent = delegate { };

	/// <summary>
	/// Upper bounds in seconds, in ascending order, for GetTimePlayedCategory; entry i is the
	/// exclusive upper end of the range named by m_TimeRangeNames[i].
	/// </summary>
	long[] m_TimeBoundaries = {
		15,			// 00
		30,			// 01
		60,			// 02
		120,		// 03  2 Mins
		180,		// 04
		240,		// 05
		300,		// 06  5 Mins
		600,		// 07
		900,		// 08  15 Mins
		1200,		// 09  20 Mins
		1800,		// 10  30 Mins
		2700,		// 11  45 Mins
		3600,		// 12  1H
		7200,		// 13  2H
		14400,		// 14  4H
		21600,		// 15  6H
		28800,		// 16  8H
		36000,		// 17  10H
		54000,		// 18  15H
		72000,		// 19  20H
		86400,		// 20  24H
		172800,		// 21  48H
		259200,		// 22
	};

	/// <summary>
	/// Holds one more entry than m_TimeBoundaries, because the last name covers any time at or
	/// beyond the final boundary; the two arrays must stay aligned index for index.
	/// </summary>
	string[] m_TimeRangeNames =
	{
		"< 15 seconds",		//00
		"15-30 seconds",	//01
		"30-60 seconds",	//02
		"1-2 mins",			//03
		"2-3 mins",		//04
		"3-4 mins",			//05
		"4-5 mins",			//06
		"5-10 mins",		//07
		"10-15 mins",		//08
		"15-20 mins", 		//09
		"20-30 mins",		//10
		"30-45 mins",	//11
		"45-60 mins",		//12
		"1-2 hours",		//13
		"2-4 hours",		//14
		"4-6 hours",		//15
		"6-8 hours",		//16
		"8-10 hours",		//17
		"10-15 hours",		//18
		"15-20 hours",	//19
		"20-24 hours",	//20
		"1-2 days",		//21
		"2-3 days",		//22
		"3+ days"		//23
	};

	/// <summary>
	/// The enum name itself, via ToString, is the choice label that LogAdvertRemovalScreen sends.
	/// </summary>
	public enum eAdvertRemoval
	{
		Enable,
		Video,
		IAP
	}

	/// <summary>
	/// The registration happens in Awake so that it is in place before any other object's Start
	/// asks for the manager; the session clock starts here too.
	/// </summary>
	void Awake()
	{
		Main.AnalyticsManager = this;

		StartSession();
	}

	void Start()
	{
		// Every subscription made here has a matching removal in OnDestroy, which keeps the static
		// events from holding on to a destroyed object.
		ElneRex.ZendeNor.cNativeSocialManager.OnFirstEverAuthenticatedSuccess += LogInfirstTimeNativeService;

		Soomla.Store.StoreEvents.OnMarketPurchase += onMarketPurchase;
		Soomla.Store.StoreEvents.OnItemPurchased += onItemPurchased;

		ElneRex.Store.cFatStoreManager.OnGiveCurrencyForFree += GiveCurrencyForFree;
		ElneRex.Store.cFatStoreManager.OnGiveItemForFree += GiveItemForFree;

		Soomla.Store.StoreEvents.OnMarketPurchaseStarted += onMarketPurchaseStarted;
		Soomla.Store.StoreEvents.OnMarketPurchaseCancelled += onMarketPurchaseCancelled;
		Soomla.Store.StoreEvents.OnUnexpectedStoreError += onUnexpectedStoreError;

		// Registering may be followed by a consent callback; until OnConsentGiven runs with true,
		// analytics stay disabled.
		cPrivacyHelper.RegisterListener( this );
	}

    /// <summary>
    /// Initialises the SDK only on the first positive answer. Later answers just switch sending and
    /// automatic error and FPS reporting on or off, so a withdrawn consent stops events without
    /// undoing the initialisation.
    /// </summary>
    public void OnConsentGiven(bool bConsented)
    {
		if(bConsented && !m_GameAnalyticsInitialised)
		{
			m_GameAnalyticsInitialised = true;
			GameAnalyticsSDK.GameAnalytics.Initialize();
		}
		
		m_GameAnalyticsEnabled = bConsented;

		// Completely disable Game analytics crash detection if no consent given
		GameAnalyticsSDK.GameAnalytics.SettingsGA.SubmitErrors = bConsented;
		GameAnalyticsSDK.GameAnalytics.SettingsGA.SubmitFpsAverage = bConsented;
		GameAnalyticsSDK.GameAnalytics.SettingsGA.SubmitFpsCritical = bConsented;
    }

    /// <summary>
    /// A bypassed consent is handled exactly like a positive answer.
    /// </summary>
    public void OnConsentBypassed()
    {
		OnConsentGiven(true);
    }

    /// <summary>
    /// Each New* wrapper forwards its arguments unchanged, but only while consent is enabled.
    /// </summary>
    public void NewBusinessEvent(string currency, int amount, string itemType, string itemId, string cartType, System.Collections.Generic.IDictionary<string, object> fields = null)
    {
		if(m_GameAnalyticsEnabled)
		{
			GameAnalyticsSDK.GameAnalytics.NewBusinessEvent(currency, amount, itemType, itemId, cartType, fields);
		}
    }

    public void NewDesignEvent(string eventName, System.Collections.Generic.IDictionary<string, object> fields = null)
    {
		if(m_GameAnalyticsEnabled)
		{
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent(eventName, fields);
		}
    }

    public void NewDesignEvent(string eventName, float eventValue, System.Collections.Generic.IDictionary<string, object> fields = null)
    {
		if(m_GameAnalyticsEnabled)
		{
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent(eventName, eventValue, fields);
		}
    }

    public void NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus progressionStatus, string progression01, System.Collections.Generic.IDictionary<string, object> fields = null)
    {
		if(m_GameAnalyticsEnabled)
		{
			GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(progressionStatus, progression01, fields);
		}
    }

    public void NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus progressionStatus, string progression01, string progression02, System.Collections.Generic.IDictionary<string, object> fields = null)
    {
		if(m_GameAnalyticsEnabled)
		{
			GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(progressionStatus, progression01, progression02, fields);
		}
    }

    public void NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03, System.Collections.Generic.IDictionary<string, object> fields = null)
    {
		if(m_GameAnalyticsEnabled)
		{
			GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(progressionStatus, progression01, progression02, progression03, fields);
		}
    }

    public void NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus progressionStatus, string progression01, int score, System.Collections.Generic.IDictionary<string, object> fields = null)
    {
		if(m_GameAnalyticsEnabled)
		{
			GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(progressionStatus, progression01, score, fields);
		}
    }

    public void NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus progressionStatus, string progression01, string progression02, int score, System.Collections.Generic.IDictionary<string, object> fields = null)
    {
		if(m_GameAnalyticsEnabled)
		{
			GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(progressionStatus, progression01, progression02, score, fields);
		}
    }

    public void NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03, int score, System.Collections.Generic.IDictionary<string, object> fields = null)
    {
		if(m_GameAnalyticsEnabled)
		{
			GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(progressionStatus, progression01, progression02, progression03, score, fields);
		}
    }

    public void NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId, System.Collections.Generic.IDictionary<string, object> fields = null)
    {
		if(m_GameAnalyticsEnabled)
		{
			GameAnalyticsSDK.GameAnalytics.NewResourceEvent(flowType, currency, amount, itemType, itemId, fields);
		}
    }

	/// <summary>
	/// Unsubscribes in the same order Start subscribed, then folds this session's time into the
	/// stored total through EndSession.
	/// </summary>
	private void OnDestroy()
	{
		cPrivacyHelper.UnregisterPrivacyListener( this );

		ElneRex.ZendeNor.cNativeSocialManager.OnFirstEverAuthenticatedSuccess -= LogInfirstTimeNativeService;

		Soomla.Store.StoreEvents.OnMarketPurchase -= onMarketPurchase;
		Soomla.Store.StoreEvents.OnItemPurchased -= onItemPurchased;

		ElneRex.Store.cFatStoreManager.OnGiveCurrencyForFree -= GiveCurrencyForFree;
		ElneRex.Store.cFatStoreManager.OnGiveItemForFree -= GiveItemForFree;

		Soomla.Store.StoreEvents.OnMarketPurchaseStarted -= onMarketPurchaseStarted;
		Soomla.Store.StoreEvents.OnMarketPurchaseCancelled -= onMarketPurchaseCancelled;
		Soomla.Store.StoreEvents.OnUnexpectedStoreError -= onUnexpectedStoreError;

		EndSession();
	}

	void onMarketPurchaseStarted(Soomla.Store.PurchasableVirtualItem pvi)
	{
		LogEvent("Purchase Verification", "Type", "STARTED", "STARTED", pvi.ID);
	}

	void onMarketPurchaseCancelled(Soomla.Store.PurchasableVirtualItem pvi)
	{
		LogEvent("Purchase Verification", "Type", "CANCELLED", "CANCELLED", pvi.ID);
	}

	/// <summary>
	/// Handles both new and restored store purchases. Currency packs are also reported as received
	/// currency. Revenue reporting happens only for new purchases, and subscribers are notified in
	/// both cases.
	/// </summary>
	void onMarketPurchase(Soomla.Store.PurchasableVirtualItem pvi, string purchaseToken, Dictionary<string, string> dict)
	{
		if (pvi == null)
		{
			return;
		}

		int isRestored = 0;
		// A missing key or a value that does not parse leaves isRestored at 0, so the purchase
		// counts as COMPLETED.
		if (dict.ContainsKey("isRestored"))
		{
			int.TryParse(dict["isRestored"], out isRestored);
		}
		string restored = (isRestored == 0) ? "COMPLETED" : "RESTORED";

		LogEvent("Purchase Verification", "Type", restored, restored, pvi.ID);

		string category = "Other";
		string id = pvi.ItemId;
		int amount = 1;

		// This is an exact type match, so a subclass of VirtualCurrencyPack keeps the defaults
		// "Other" and 1.
		if(pvi.GetType() == typeof(Soomla.Store.VirtualCurrencyPack))
		{
			Soomla.Store.VirtualCurrencyPack a_vcp = (Soomla.Store.VirtualCurrencyPack)pvi;
			category = a_vcp.CurrencyItemId;
			amount = a_vcp.CurrencyAmount;

			RecievedCurrency(category, amount, "In-App Purchase" );
		}

		// Default the category to the collectables name
		string strCategory = "Unknown";

		Soomla.Store.VirtualCategory virtualCategory = Soomla.Store.StoreInfo.GetCategoryForVirtualGood(pvi.ItemId);
		if(virtualCategory != null)
		{
			strCategory = virtualCategory.Name;
		}

		// Restored purchases stop here, so the same purchase is not counted twice as revenue.
		if(isRestored == 0)
		{
			LogEvent("In-App Purchase", amount, "Type", strCategory, strCategory, id, "Time", GetTimePlayedCategory() );

			// This cast requires the item to be bought with market money; other purchase types
			// cannot be cast to PurchaseWithMarket.
			Soomla.Store.MarketItem marketItem = ((Soomla.Store.PurchaseWithMarket)pvi.PurchaseType).MarketItem;
			// Removes currency symbols, spaces and letters, keeping only digits, commas and dots,
			// e.g. "$1,299.99" becomes "1,299.99".
			string cleanPrice = System.Text.RegularExpressions.Regex.Replace(marketItem.MarketPriceAndCurrency, "[^,.0-9]", string.Empty);
			// The last separator before one or two digits is the decimal point (a dot or a comma); any other groups thousands
			cleanPrice = System.Text.RegularExpressions.Regex.Replace(cleanPrice, "[,.](?![0-9]{1,2}$)", string.Empty).Replace(',', '.');
			// Continuing the example, the second pass removes the comma, because it is followed by
			// "299.99" and not by one or two final digits, giving "1299.99"; "4,99" becomes
			// "4.99". If parsing fails, value ends up 0.
			float value = 0f;
			float.TryParse(cleanPrice, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value);

			// Appsflyer
			string eventName = "af_purchase";
			var eventValues = new Dictionary<string, string>();
			eventValues.Add("af_content_id", id);
			eventValues.Add("af_content_type", strCategory);
			eventValues.Add("af_revenue", cleanPrice);
			eventValues.Add("af_currency", marketItem.MarketCurrencyCode);
			AppsFlyer.trackRichEvent(eventName, eventValues);

			// The business event takes the price in cents: 1299.99 becomes
			// Mathf.RoundToInt(129999.0), which is 129999. AppsFlyer gets the cleaned string
			// instead.
			NewBusinessEvent(marketItem.MarketCurrencyCode, Mathf.RoundToInt(value * 100), strCategory, id, "IAP");
			NewDesignEvent("Business:" + strCategory + ":" + id);
		}

		// Currency packs pass their currency id and pack amount; every other item passes "Other"
		// and 1.
		OnAfterMarketPurchaseEvent(category,id,amount);
	}

	void onUnexpectedStoreError(int errorCode)
	{
		// Error code 1 is logged under its own label, kept apart from other error codes.
		if(errorCode == 1)
		{
			// ignore, nobody cares about this
			LogEvent("Purchase Verification", "Type", "VERIFICATION CONNECTION", "VERIFICATION CONNECTION", "Allowed" );
		}
		else
		{
			LogEvent("Purchase Verification", "Type", "VERIFICATION ERROR", "VERIFICATION ERROR", errorCode.ToString() );
		}
	}

	/// <summary>
	/// GetItemByItemId's result is dereferenced without a check, so soomlaID must name a known
	/// store item. bSilent suppresses only the log call; no other work depends on it.
	/// </summary>
	void GiveItemForFree(string soomlaID, string why, bool bSilent = false)
	{
		Soomla.Store.PurchasableVirtualItem item = (Soomla.Store.PurchasableVirtualItem)Soomla.Store.StoreInfo.GetItemByItemId(soomlaID);

		// Default the category to the collectables name
		string category = soomlaID;

		// For upgrades, the category is looked up for the item being upgraded, not for the upgrade
		// itself.
		if(item.GetType() == typeof(Soomla.Store.UpgradeVG))
		{
			// This case may or may not work, it may need changing if upgrades can be free give away'd
			category = ((Soomla.Store.UpgradeVG)item).GoodItemId;
		}

		Soomla.Store.VirtualCategory virtualCategory = Soomla.Store.StoreInfo.GetCategoryForVirtualGood(category);

		if(virtualCategory != null)
		{
			category = virtualCategory.Name;
		}


		string a_itemName = category + " - " + soomlaID;

		if(bSilent == false)
		{
			LogEvent("Free IG Item", "Type", category, category, a_itemName, "Reason", why );
		}
	}

	void RecievedCurrency(string currencyId, int amount, string why)
	{
		string a_eventName = "Recieved IGC - " + currencyId;
		LogEvent(a_eventName, amount, "Type", why );
	}

	/// <summary>
	/// Free currency is logged twice: once as free and once through RecievedCurrency, so
	/// received-currency totals include gifts.
	/// </summary>
	void GiveCurrencyForFree( string currencyId, int amount, string why )
	{
		string a_eventName = "Free IGC - " + currencyId;
		LogEvent(a_eventName, amount, "Type", why );

		RecievedCurrency(currencyId,amount,why);
	}

	/// <summary>
	/// Only purchases paid with a virtual item are reported here; market purchases arrive through
	/// onMarketPurchase.
	/// </summary>
	void onItemPurchased( Soomla.Store.PurchasableVirtualItem pvi, string payload )
	{
		if( pvi.PurchaseType is Soomla.Store.PurchaseWithVirtualItem )
		{
			// Default the category to the collectables name
			string category = pvi.ItemId;

			if(pvi is Soomla.Store.UpgradeVG)
			{
				// This case may or may not work, it may need changing if upgrades can be virtually bought
				category = ((Soomla.Store.UpgradeVG)pvi).GoodItemId;
			}

			Soomla.Store.VirtualCategory virtualCategory = Soomla.Store.StoreInfo.GetCategoryForVirtualGood(category);
			if(virtualCategory != null)
			{
				category = virtualCategory.Name;
			}

			// The price amount and the id of the item spent come from the purchase type and are
			// passed as the currency of the virtual purchase.
			int amount = ((Soomla.Store.PurchaseWithVirtualItem)pvi.PurchaseType).Amount;
			string currencyID = ((Soomla.Store.PurchaseWithVirtualItem)pvi.PurchaseType).TargetItemId;

			VirtualPurchase( currencyID, amount, category, pvi.ItemId, null, null );

			OnAfterItemPurchasedEvent(pvi);
		}
	}

	/// <summary>
	/// The extra type and id pair is included only when both are non-empty; otherwise the shorter
	/// argument list is used.
	/// </summary>
	public void VirtualPurchase( string currencyId, int amount, string type, string id, string additionalType, string additionalId )
	{
		string a_eventName = "Virtual Purchase - " + currencyId;

		if(!string.IsNullOrEmpty(additionalType) && !string.IsNullOrEmpty(additionalId))
		{
			LogEvent(a_eventName, amount, "Type", type, type, id, additionalType, additionalId, "Time", GetTimePlayedCategory(), "Amount", amount.ToString() );
		}
		else
		{
			LogEvent(a_eventName, amount, "Type", type, type, id, "Time", GetTimePlayedCategory(), "Amount", amount.ToString() );
		}
	}

	void LogInFirstTimeFacebook()
	{
		OnLogInSocialFirstTime("Facebook");
	}

	/// <summary>
	/// Uses whatever name the active native social agent reports, so the event label follows the
	/// platform.
	/// </summary>
	void LogInfirstTimeNativeService()
	{
		OnLogInSocialFirstTime(ElneRex.ZendeNor.cNativeSocial.Agent.SocialName);
	}

	void OnLogInSocialFirstTime(string socialName)
	{
		LogEvent("Social", "Type", socialName, "Time", GetTimePlayedCategory() );
	}

	void OnShareSuccess()
	{
		LogEvent("Social", "Facebook Interaction", "Share", "Time", GetTimePlayedCategory() );
	}

	/// <summary>
	/// Scans for the first boundary above the total play time. For example, 100 seconds stops at
	/// 120 (index 3) and gives "1-2 mins". A total of 259200 seconds or more never breaks out of
	/// the loop, so the index ends at 23 and the result is "3+ days".
	/// </summary>
	public string GetTimePlayedCategory()
	{
		long totalSeconds = GetTotalPlayTime();

		int boundaryIndex = 0;
		for(; boundaryIndex < m_TimeBoundaries.Length; boundaryIndex++ )
		{
			if(totalSeconds < m_TimeBoundaries[boundaryIndex])
			{
				break;
			}
		}

		return m_TimeRangeNames[boundaryIndex];
	}

	void StartSession()
	{
		m_StartSessionTime = DateTime.Now;
	}

	void EndSession()
	{
		IncreasePlayTime();
	}

	/// <summary>
	/// The result is wall-clock seconds since Awake, truncated, so it includes any time the app sat
	/// paused while this object was alive.
	/// </summary>
	public long GetSessionPlayTime()
	{
		return (long)(DateTime.Now - m_StartSessionTime).TotalSeconds;
	}

	/// <summary>
	/// Stores the saved total plus this session, so this should run once per session; running it
	/// twice would add the same session time twice.
	/// </summary>
	void IncreasePlayTime()
	{
		BackupLong("PLAY_TIME", GetTotalPlayTime());
	}

	/// <summary>
	/// The saved total from earlier sessions plus the live session, so the value is up to date even
	/// before the session ends.
	/// </summary>
	long GetTotalPlayTime()
	{
		long total = RestoreLong("PLAY_TIME",0);
		return total + GetSessionPlayTime();
	}

	/// <summary>
	/// PlayerPrefs has no 64-bit integer type, so the long is stored as a string and parsed again
	/// by RestoreLong.
	/// </summary>
	void BackupLong(string key, long value)
	{
		PlayerPrefs.SetString(key, value.ToString());
	}

	/// <summary>
	/// A missing key returns the default as text; text that does not parse as a long also gives
	/// back defaultValue.
	/// </summary>
	long RestoreLong(string key, long defaultValue)
	{
		long value = defaultValue;
		string str = PlayerPrefs.GetString(key, defaultValue.ToString());
		if (!long.TryParse(str, out value))
		{
			return defaultValue;
		}

		return value;
	}

	/// <summary>
	/// Replaces each character that is not an ASCII letter or digit with an underscore, then
	/// lower-cases the result, e.g. "Cat Pack!" becomes "cat_pack_".
	/// </summary>
	string SanitiseName(string strName)
	{
		System.Text.RegularExpressions.Regex rgx = new System.Text.RegularExpressions.Regex("[^a-zA-Z0-9]");
		string strSanitised = rgx.Replace( strName, "_" );
		strSanitised = strSanitised.ToLower();

		return strSanitised;
	}

	void LogEvent( string eventName, params string[] args )
	{

	}

	void LogEvent( string eventName, double sum, params string[] args )
	{

	}

	void LogSpentMoneyEvent(string currencyName, int amount, string reason)
	{
		string a_eventName = "Spent IGC - " + currencyName;
		LogEvent(a_eventName, amount, "Type", reason );
	}

	/// <summary>
	/// For Video, the builder produces the label "Video - Time"; the design event uses the same
	/// enum name.
	/// </summary>
	public void LogAdvertRemovalScreen( eAdvertRemoval choice )
	{
		string strChoice = choice.ToString();
		m_StringBuilder.Clear();
		m_StringBuilder.Append(strChoice);
		m_StringBuilder.Append(" - Time");

		LogEvent("Ads Popup", "Choice", strChoice, m_StringBuilder.ToString(), GetTimePlayedCategory() );
		NewDesignEvent("AdsPopup:Choice:" + strChoice);
	}

	/// <summary>
	/// Any status other than Wi-Fi or 3G, including unknown values, is reported as "Offline".
	/// </summary>
	public string GetOnlineStatusString(ElneRex.RalsaTro.eOnlineStatus onlineStatus)
	{
		string str = "Offline";

		if(onlineStatus == ElneRex.RalsaTro.eOnlineStatus.ONLINE_STATUS_WIFI)
		{
			str = "Wifi";
		}
		else if(onlineStatus == ElneRex.RalsaTro.eOnlineStatus.ONLINE_STATUS_3G)
		{
			str = "3G";
		}
		return str;
	}

	/// <summary>
	/// With a fallback, the status string is "Wifi - " followed by the fallback name (or 3G or
	/// Offline in place of Wifi). Without one it is just the status. fallbackCost goes only to the
	/// log call, not to the design event.
	/// </summary>
	public void LogVideoUnavailable( string location, string fallback, int fallbackCost = 0 )
	{
		string str = string.Empty;
		if(!string.IsNullOrEmpty(fallback))
		{
			m_StringBuilder.Clear();
			m_StringBuilder.Append( GetOnlineStatusString( Main.RalsaTro.GetOnlineStatus() ) );
			m_StringBuilder.Append( " - " );
			m_StringBuilder.Append( fallback );

			str = m_StringBuilder.ToString();
		}
		else
		{
			str = GetOnlineStatusString( Main.RalsaTro.GetOnlineStatus() );
		}
		LogEvent( "Video Unavailable", fallbackCost, "Location", location, location, str );
		NewDesignEvent("Video:Unavailable:" + location + ":" + str);
	}

	public void LogVideoWatched( string location )
	{
		string str = GetOnlineStatusString( Main.RalsaTro.GetOnlineStatus() );
		LogEvent( "Video Watched", "Location", location, location, str );

		// Appsflyer
		string eventName = "af_content_view";
		var eventValues = new Dictionary<string, string>();
		eventValues.Add("af_content_type", "Video");
		eventValues.Add("af_content_id", location);
		AppsFlyer.trackRichEvent(eventName, eventValues);

		NewDesignEvent("Video:Watched:" + location);
	}

	public void LogVideoNotComplete(string location)
	{
		string str = GetOnlineStatusString( Main.RalsaTro.GetOnlineStatus() );
		LogEvent( "Video Not Complete", "Location", location, location, str );
		NewDesignEvent("Video:NotComplete:" + location);
	}

	/// <summary>
	/// bEnabled false means the prompt was ignored. When it was enabled, bFollowedThrough decides
	/// between the Enabled and Disabled design events.
	/// </summary>
	public void LogNotificationsAllowed( bool bEnabled, bool bFollowedThrough )
	{
		if( bEnabled )
		{
			if( bFollowedThrough )
			{
				LogEvent("Notification", "Choice", "Enabled - Yes", "Enabled - Time", GetTimePlayedCategory() );
				NewDesignEvent("Notification:Choice:Enabled");
			}
			else
			{
				LogEvent("Notification", "Choice", "Enabled - No" );
				NewDesignEvent("Notification:Choice:Disabled");
			}
		}
		else
		{
			LogEvent("Notification", "Choice", "Ignored" );
			NewDesignEvent("Notification:Choice:Ignored");
		}
	}

	/// <summary>
	/// The design event joins the system language enum name and the localisation manager's current
	/// language, e.g. "SelectLanguage:English:" followed by that language.
	/// </summary>
	public void LogSetLanguageChange()
	{
		string strLanguageCode = I2.Loc.LocalizationManager.CurrentLanguage;
		string strSystemLanguage = Application.systemLanguage.ToString();

		cSpeedString str = new cSpeedString(64);
		str.Append(strSystemLanguage);
		str.Append(" - ");
		str.Append(strLanguageCode);

		LogEvent("Select Language", "Language", str.string_builder.ToString());
		NewDesignEvent("SelectLanguage:" + strSystemLanguage + ":" + strLanguageCode);
	}

	/// <summary>
	/// Time.realtimeSinceStartup is the seconds since the app started, so this should be called
	/// once loading has finished.
	/// </summary>
	public void LogAppLoadTime( bool bFirstLaunch )
	{
		if(bFirstLaunch)
		{
			NewDesignEvent("AppTime:Loading:FirstTime", Time.realtimeSinceStartup);
		}
		else
		{
			NewDesignEvent("AppTime:Loading:Time", Time.realtimeSinceStartup);
		}
	}

	public void LogCrossPromoShown()
	{
		NewDesignEvent("CrossPromo:Shown", Time.realtimeSinceStartup);
	}

	public void LogCrossPromoTimedOut()
	{
		NewDesignEvent("CrossPromo:TimedOut:" + GetOnlineStatusString( Main.RalsaTro.GetOnlineStatus() ), Time.realtimeSinceStartup);

	}

	public void LogCrossPromoNoFill()
	{
		NewDesignEvent("CrossPromo:Unavailable:" + GetOnlineStatusString( Main.RalsaTro.GetOnlineStatus() ), Time.realtimeSinceStartup);
	}

	/// <summary>
	/// "02_Item_Placed" fires only for the very first piece of a player who has never completed a
	/// game, because the run count is checked before it is incremented.
	/// </summary>
	public void AddSettledCat(cStackable cat)
	{
		// If this is the first ever run, add a design note about when the first block was settled.
		int nCompletedGames = Main.SaveDataStats.GetStatAsInt(cSaveDataComponent_Stats.eStats.GAMES_COMPLETED, cSaveDataComponent_Stats.eStatType.SAVE_STAT);
		if(nCompletedGames == 0 && m_TotalCatCount <= 0)
		{
			NewDesignEvent("02_Item_Placed");
		}

		m_TotalCatCount++;
		m_CurrCheckpointCatCount++;

		float catHeight = cat.GetProjectionHeight();
		// The width counted is never less than the height, so each piece adds at least as much to
		// max potential as to potential; for height 1.5 and width 1.2, both grow by 1.5.
		float catWidth = Mathf.Max(catHeight, cat.GetProjectionWidth());

		m_CurrCheckpointCatPotential += catHeight;
		m_TotalCatPotential += catHeight;
		
		m_CurrCheckpointCatMaxPotential += catWidth;
		m_TotalCatMaxPotential += catWidth;
	}

	/// <summary>
	/// Infinite or NaN values are written to the error log instead of being sent. fCheckA appears
	/// only in that error message, to give context.
	/// </summary>
	private void LogCheckpointValue(string strPrefix, string strId, float fValue, float fCheckA)
	{
		if(float.IsInfinity(fValue) || float.IsNaN(fValue))
		{
			Debug.LogError("Invalid Catalytics: " + strId + ": CP:" + m_CurrCheckpoint.ToString() + " V:" + fCheckA.ToString() );
		}
		else
		{
			NewDesignEvent(strPrefix + strId, fValue);
		}
	}

	/// <summary>
	/// Checkpoints are numbered from 1 after each LogStartPlay, and the prefix looks like
	/// "Catalytics:Checkpoint1:".
	/// </summary>
	public void LogCheckpoint()
	{
		m_CurrCheckpoint++;
		string strPrefix = "Catalytics:Checkpoint" + m_CurrCheckpoint.ToString() + ":";
		NewDesignEvent(strPrefix + "CPtCats:" + m_CurrCheckpointCatCount.ToString());
		NewDesignEvent(strPrefix + "Cats:" + m_TotalCatCount.ToString());

		float fScore = Main.CatStackManager.GetScore();
		// The score gained since the previous checkpoint; for a run's first checkpoint, that is
		// the whole score.
		float fCheckpointScoreDiff = fScore - m_PrevCheckpointScore;

		// Checkpoint relevant values
		float fCheckpointRelevantPotential = m_CurrCheckpointCatPotential / fCheckpointScoreDiff;
		float fCheckpointRelevantMaxPotential = m_CurrCheckpointCatMaxPotential / fCheckpointScoreDiff;

		// Total level values
		float fRelevantPotential = m_TotalCatPotential / fScore;
		float fRelevantMaxPotential = m_TotalCatMaxPotential / fScore;

		LogCheckpointValue(strPrefix, "CPtPotential", m_CurrCheckpointCatPotential, m_CurrCheckpointCatCount);
		LogCheckpointValue(strPrefix, "CPtMaxPotential", m_CurrCheckpointCatMaxPotential, m_CurrCheckpointCatCount);

		LogCheckpointValue(strPrefix, "Potential", m_TotalCatPotential, m_TotalCatCount);
		LogCheckpointValue(strPrefix, "MaxPotential", m_TotalCatMaxPotential, m_TotalCatCount);

		LogCheckpointValue(strPrefix, "CPtRatio", fCheckpointRelevantPotential, fCheckpointScoreDiff);
		LogCheckpointValue(strPrefix, "CPtMaxRatio", fCheckpointRelevantMaxPotential, fCheckpointScoreDiff);

		LogCheckpointValue(strPrefix, "Ratio", fRelevantPotential, fScore);
		LogCheckpointValue(strPrefix, "MaxRatio", fRelevantMaxPotential, fScore);

		// Reset temporary values
		m_CurrCheckpointCatCount = 0;
		m_CurrCheckpointCatPotential = 0;
		m_CurrCheckpointCatMaxPotential = 0;
		m_PrevCheckpointScore = fScore;
	}

	/// <summary>
	/// For games 2 to 10, this sends an even step number: one completed game gives 4 and
	/// "04_Game_2_Start". It fits into the sequence 00, 01 and 02 sent by the first run, and 03
	/// sent by LogEndOfRun. With ten or more completed games, no design step is sent.
	/// </summary>
	public void LogStartPlay()
	{
		int nCompletedGames = Main.SaveDataStats.GetStatAsInt(cSaveDataComponent_Stats.eStats.GAMES_COMPLETED, cSaveDataComponent_Stats.eStatType.SAVE_STAT);
		if(nCompletedGames < 10 && nCompletedGames > 0)
		{
			int nProgressNum = (nCompletedGames + 1) * 2;
			string strNum = nProgressNum.ToString("D2");
			string strProgressName = strNum + "_Game_" + (nCompletedGames + 1).ToString() + "_Start";
			NewDesignEvent( strProgressName );
		}
		else if(nCompletedGames == 0)
		{
			NewDesignEvent( "00_Tapped_To_Start" );
		}

		// Level/Result progression check
		NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start, "Level" + (Main.SaveDataPlayer.GetPlayerLevel()+1).ToString());

		// Catalytics reset
		m_CurrCheckpoint = 0;
		m_CurrCheckpointCatCount = 0;
		m_CurrCheckpointCatPotential = 0;
		m_CurrCheckpointCatMaxPotential = 0;

		m_TotalCatCount = 0;
		m_TotalCatPotential = 0;
		m_TotalCatMaxPotential = 0;

		m_PrevCheckpointScore = 0;
	}

	public void LogFTUERotate()
	{
		int nCompletedGames = Main.SaveDataStats.GetStatAsInt(cSaveDataComponent_Stats.eStats.GAMES_COMPLETED, cSaveDataComponent_Stats.eStatType.SAVE_STAT);
		if(nCompletedGames == 0)
		{
			NewDesignEvent( "01_Tap_To_Rotate_Start" );
		}
	}

	/// <summary>
	/// The score is bucketed with GetScoreRange and the XP with GetXPRange. The first five games
	/// also get FTUE events numbered by the game about to be completed.
	/// </summary>
	public void LogDeath()
	{
		float fScore = Main.CatStackManager.GetScore();
		string strScoreRange = GetScoreRange(fScore);

		int nXP = Main.CatStackManager.GetXPEarnedThisRun();

		int nCompletedGames = Main.SaveDataStats.GetStatAsInt(cSaveDataComponent_Stats.eStats.GAMES_COMPLETED, cSaveDataComponent_Stats.eStatType.SAVE_STAT);
		NewDesignEvent( "Death:Score:" + GetScoreRange(fScore), fScore );
		NewDesignEvent( "Death:XP:" + GetXPRange(nXP), nXP );

		if(nCompletedGames < 5)
		{
			string strPrefix = "FTUE:Game" + (nCompletedGames+1).ToString() + ":";
			NewDesignEvent( strPrefix + "GameOverScreen" );
			NewDesignEvent( strPrefix + "Score:" + strScoreRange, fScore );
			NewDesignEvent( strPrefix + "XP:" + GetXPRange(nXP), nXP );
		}
	}

	/// <summary>
	/// The odd partner of LogStartPlay's step numbers: one completed game gives 5 and
	/// "05_Game_2_End", and nine give 21.
	/// </summary>
	public void LogEndOfRun()
	{
		int nCompletedGames = Main.SaveDataStats.GetStatAsInt(cSaveDataComponent_Stats.eStats.GAMES_COMPLETED, cSaveDataComponent_Stats.eStatType.SAVE_STAT);
		if(nCompletedGames < 10 && nCompletedGames > 0)
		{
			int nProgressNum = (nCompletedGames + 1) * 2 + 1;
			string strNum = nProgressNum.ToString("D2");
			string strProgressName = strNum + "_Game_" + (nCompletedGames + 1).ToString() + "_End";
			NewDesignEvent( strProgressName );
		}
		else if(nCompletedGames == 0)
		{
			NewDesignEvent( "03_Results" );
		}
	}

	public void LogContinue()
	{
		float fScore = Main.CatStackManager.GetScore();
		string strScoreRange = GetScoreRange(fScore);
		NewDesignEvent( "Revive:Score:" + GetScoreRange(fScore), fScore );
	}

	/// <summary>
	/// If the level did not change, the current level fails. Otherwise each level passed is
	/// completed, and the levels in between are started. For example, going from 2 to 4 sends
	/// Complete Level3, Start Level4, LevelUp Level4, Complete Level4 and LevelUp Level5. The Start
	/// for the final level is left to the next LogStartPlay.
	/// </summary>
	public void LogLevelProgression(int nOldLevel)
	{
		int nNewLevel = Main.SaveDataPlayer.GetPlayerLevel();
		int nCompletedGames = Main.SaveDataStats.GetStatAsInt(cSaveDataComponent_Stats.eStats.GAMES_COMPLETED, cSaveDataComponent_Stats.eStatType.SAVE_STAT);
		if(nNewLevel == nOldLevel)
		{
			NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Fail, "Level" + (nNewLevel+1).ToString());
		}
		else
		{
			// Could have skip a bunch of levels...
			while(nOldLevel < nNewLevel)
			{
				NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, "Level" + (nOldLevel+1).ToString());
				nOldLevel++;

				// If there is another level to go, start him off...
				if(nOldLevel < nNewLevel)
				{
					NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start, "Level" + (nOldLevel+1).ToString());
				}

				NewDesignEvent("LevelUp:Level" + (nOldLevel+1).ToString() + ":Game" + (nCompletedGames+1).ToString() );
			}

		}
	}

	public void LogCrossPromoVideoPressed(string videoName, string location)
	{
		// Design
		NewDesignEvent("CrossPromoVideo:VideoPressed:" + videoName + ":Location:" + location, Time.realtimeSinceStartup);

		// Appsflyer
		string eventName = "af_content_view";
		var eventValues = new Dictionary<string, string>();
		eventValues.Add("af_content_type", "CrossPromoVideo");
		eventValues.Add("af_content_id", videoName);
		eventValues.Add("af_param_1", location);
		AppsFlyer.trackRichEvent(eventName, eventValues);

		// The final argument is passed through to IncreaseStat unchanged; the same call appears in
		// LogCrossPromoVideoShown.
		Main.SaveDataStats.IncreaseStat(cSaveDataComponent_Stats.eStats.XPRO_VIDEOS_PRESSED, 1, true);
	}

	public void LogCrossPromoVideoShown(string videoName, string location)
	{
		NewDesignEvent("CrossPromoVideo:VideoShown:" + videoName + ":Location:" + location, Time.realtimeSinceStartup);
		Main.SaveDataStats.IncreaseStat(cSaveDataComponent_Stats.eStats.XPRO_VIDEOS_WATCHED, 1, true);
	}

	/// <summary>
	/// The score is truncated to an int first. Below 30 the buckets are 5 wide (17.6 becomes 17,
	/// giving "15.0 - 19.9"), from 30 to 99 they are 10 wide (42 gives "40.0 - 49.9"), and 100 and
	/// above give "100.0+".
	/// </summary>
	string GetScoreRange( float fScore )
	{
		int nScore = (int)fScore;

		// 0 - 30
		if(nScore < 30)
		{
			int nRangeCheck = nScore / 5;
			int nMinRange = nRangeCheck * 5;
			int nMaxRange = nMinRange + 4;
			return nMinRange.ToString() + ".0 - " + nMaxRange.ToString() + ".9";
		}
		else if(nScore < 100)
		{
			int nRangeCheck = nScore / 10;
			int nMinRange = nRangeCheck * 10;
			int nMaxRange = nMinRange + 9;
			return nMinRange.ToString() + ".0 - " + nMaxRange.ToString() + ".9";
		}
		else
		{
			return "100.0+";
		}
	}

	/// <summary>
	/// Below 100 the buckets are 20 wide (45 gives "40 - 59"), from 100 to 299 they are 50 wide
	/// (180 gives "150 - 199"), and 300 or more gives "300+".
	/// </summary>
	string GetXPRange(int nXP)
	{
		if(nXP < 100)
		{
			int nRangeCheck = nXP / 20;
			int nMinRange = nRangeCheck * 20;
			int nMaxRange = nMinRange + 19;

			return nMinRange.ToString() + " - " + nMaxRange.ToString();
		}
		else if(nXP < 300)
		{
			int nRangeCheck = nXP / 50;
			int nMinRange = nRangeCheck * 50;
			int nMaxRange = nMinRange + 49;

			return nMinRange.ToString() + " - " + nMaxRange.ToString();
		}
		else
		{
			return "300+";
		}
	}
}
