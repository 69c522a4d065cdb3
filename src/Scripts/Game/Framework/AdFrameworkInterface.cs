// The native ad network (the ad SDK this class bridges to) is not here. This is the project's bridge
// with a plain in-process "network": an interstitial, rewarded video or offer wall plays for m_fAdDuration seconds
// (IsActive() is true meanwhile) and completes; a rewarded video then reports the reward set for its location to
// AdFrameworkManager with SendMessage("RewardGivenCallBack", "{\"<currency>\":<amount>,\"error\":0}") as the native
// plugin does. Every rule comes from the ads config given to SetNewData:
// {"ads":{"locations":["Results"],"rewards":{"Continue":1},"banners":[],"offerwall":[],"skip":{"Results":1},
//  "adsstart":0,"adstimer":60,"videotimer":0,"maxinterstitials":0,"maxvideos":0,"noadspaid":1,"fill":1,"duration":3}}
using System;
using System.Collections.Generic;
using UnityEngine;
using Facebook.MiniJSON;

public class AdFrameworkInterface : MonoBehaviour
{
	/// <summary>
	/// A PlayerPrefs key that keeps the payment flag across sessions; it is read in Awake and
	/// written by SetPaymentMade.
	/// </summary>
	private const string msc_PaymentKey = "adframework_payment_made";

	public string m_Google_InitialiserJSON = "{}";
	/// <summary>
	/// Seconds each advert stays active. SetNewData replaces it with the config's "duration" and
	/// keeps the current value when that key is missing.
	/// </summary>
	public float m_fAdDuration = 3.0f;

	/// <summary>
	/// Each location list holds the names accepted by the matching show and test methods; a name
	/// not listed is reported as "unknown location".
	/// </summary>
	private List<object> m_InterstitialLocations = new List<object>();
	private List<object> m_BannerLocations = new List<object>();
	private List<object> m_OfferWallLocations = new List<object>();
	/// <summary>
	/// The keys are the rewarded video locations and the values are the reward amounts.
	/// </summary>
	private Dictionary<string, object> m_Rewards = new Dictionary<string, object>();
	/// <summary>
	/// Per location, how many requests are skipped before one shows; m_Skipped counts the skips
	/// made since the last interstitial shown there.
	/// </summary>
	private Dictionary<string, object> m_SkipCounts = new Dictionary<string, object>();
	private Dictionary<string, int> m_Skipped = new Dictionary<string, int>();

	/// <summary>
	/// An absolute time in realtimeSinceStartup seconds: with 30, no interstitial can show during
	/// the first 30 seconds of the app.
	/// </summary>
	private float m_fAdsStart = 0;
	/// <summary>
	/// The cooldown, in seconds, that starts when an interstitial is shown.
	/// </summary>
	private float m_fAdsTimer = 60;
	private float m_fVideoTimer = 0;
	/// <summary>
	/// A value of 0 or less means no limit, and the remaining count is then reported as -1.
	/// </summary>
	private int m_iMaxInterstitials = 0;
	private int m_iMaxVideos = 0;
	/// <summary>
	/// When both this flag and m_bPaymentMade are set, interstitials and banners are blocked.
	/// </summary>
	private bool m_bNoAdsPaid = true;
	/// <summary>
	/// When false, every show fails with "no fill" and both cache checks report false.
	/// </summary>
	private bool m_bFill = true;
	private bool m_bPaymentMade = false;

	/// <summary>
	/// Absolute times compared against Now().
	/// </summary>
	private float m_fInterstitialBlockedUntil = 0;
	private float m_fBannerBlockedUntil = 0;
	/// <summary>
	/// Stays -1 until the first video is shown; meanwhile there is no video cooldown and
	/// GetTimeSinceRewardedVideo returns -1.
	/// </summary>
	private float m_fLastVideoTime = -1;
	private int m_iInterstitialsShown = 0;
	private int m_iVideosShown = 0;

	/// <summary>
	/// Seconds left of the playing advert; a value above 0 is the only thing IsActive checks.
	/// </summary>
	private float m_fActiveTimer = 0;
	/// <summary>
	/// Set once the start callback ("1") has gone out for the current advert, so that callback is
	/// sent only once.
	/// </summary>
	private bool m_bAudioPlaying = false;
	/// <summary>
	/// Null for interstitials and offer walls, which send no reward message.
	/// </summary>
	private string m_RewardCurrency = null;
	private int m_iRewardAmount = 0;

	void Awake()
	{
		Main.AdFrameworkInterface = this;
		m_bPaymentMade = PlayerPrefs.GetInt(msc_PaymentKey, 0) != 0;
	}

	void Update()
	{
		if (m_fActiveTimer <= 0)
		{
			return;
		}

		if (!m_bAudioPlaying)
		{
			// The advert starts playing the frame after it was asked for, as the native SDK reports it
			m_bAudioPlaying = true;
			SendToManager("AdvertHasAudioCallBack", "1");
		}

		// Unscaled time, so an advert still finishes while Time.timeScale is 0.
		m_fActiveTimer -= Time.unscaledDeltaTime;
		if (m_fActiveTimer > 0)
		{
			return;
		}

		// The reward goes out before the end-of-audio callback, and the currency is cleared so the
		// reward is sent only once.
		if (m_RewardCurrency != null)
		{
			Dictionary<string, object> reward = new Dictionary<string, object>();
			reward[m_RewardCurrency] = m_iRewardAmount;
			reward["error"] = 0;
			m_RewardCurrency = null;
			SendToManager("RewardGivenCallBack", Json.Serialize(reward));
		}
		m_fActiveTimer = 0;
		m_bAudioPlaying = false;
		SendToManager("AdvertHasAudioCallBack", "0");
	}

	private float Now()
	{
		// Time since startup, unaffected by the time scale, so every block time and cooldown here
		// is measured in real seconds.
		return Time.realtimeSinceStartup;
	}

	private void SendToManager(string method, string message)
	{
		// Without a manager the callbacks are dropped, but the advert still runs its full time.
		if (Main.AdFrameworkManager != null)
		{
			Main.AdFrameworkManager.gameObject.SendMessage(method, message);
		}
	}

	/// <summary>
	/// The clamp means a zero duration still gives one active frame, with both the start and the
	/// end callbacks. Every show path checks IsActive first, so a pending reward is never
	/// overwritten.
	/// </summary>
	private bool Play(string currency, int amount)
	{
		m_fActiveTimer = Mathf.Max(m_fAdDuration, 0.01f);
		m_RewardCurrency = currency;
		m_iRewardAmount = amount;
		return true;
	}

	#region Config
	/// <summary>
	/// A missing or unparsable config, or one with no "ads" object, changes nothing. Otherwise each
	/// missing key falls back to its default rather than to the previous value. Shown counts, skips
	/// and block times are kept as they are.
	/// </summary>
	public void SetNewData(string json)
	{
		Dictionary<string, object> root = string.IsNullOrEmpty(json) ? null : Json.Deserialize(json) as Dictionary<string, object>;
		Dictionary<string, object> ads = (root != null && root.ContainsKey("ads")) ? root["ads"] as Dictionary<string, object> : null;
		if (ads == null)
		{
			return;
		}

		m_InterstitialLocations = GetValue(ads, "locations", new List<object>());
		m_BannerLocations = GetValue(ads, "banners", new List<object>());
		m_OfferWallLocations = GetValue(ads, "offerwall", new List<object>());
		m_Rewards = GetValue(ads, "rewards", new Dictionary<string, object>());
		m_SkipCounts = GetValue(ads, "skip", new Dictionary<string, object>());
		// MiniJSON gives numbers as long or double, hence Convert rather than a cast.
		m_fAdsStart = Convert.ToSingle(GetValue<object>(ads, "adsstart", 0));
		m_fAdsTimer = Convert.ToSingle(GetValue<object>(ads, "adstimer", 60));
		m_fVideoTimer = Convert.ToSingle(GetValue<object>(ads, "videotimer", 0));
		m_iMaxInterstitials = Convert.ToInt32(GetValue<object>(ads, "maxinterstitials", 0));
		m_iMaxVideos = Convert.ToInt32(GetValue<object>(ads, "maxvideos", 0));
		m_bNoAdsPaid = Convert.ToInt32(GetValue<object>(ads, "noadspaid", 1)) != 0;
		m_bFill = Convert.ToInt32(GetValue<object>(ads, "fill", 1)) != 0;
		m_fAdDuration = Convert.ToSingle(GetValue<object>(ads, "duration", m_fAdDuration));
	}

	private static T GetValue<T>(Dictionary<string, object> data, string key, T defaultValue) where T : class
	{
		object value;
		// A value of the wrong type, such as "locations" given as a string, gives the default.
		return (data.TryGetValue(key, out value) && value is T) ? (T)value : defaultValue;
	}

	private static string LocationsJson(List<object> locations)
	{
		Dictionary<string, object> result = new Dictionary<string, object>();
		result["locations"] = locations;
		return Json.Serialize(result);
	}

	private static string TestJson(string blockReason)
	{
		Dictionary<string, object> result = new Dictionary<string, object>();
		result["msg"] = blockReason ?? "can show";
		result["canshow"] = (blockReason == null) ? 1 : 0;
		return Json.Serialize(result);
	}
	#endregion

	#region Interstitials
	/// <summary>
	/// The checks run in order and the first one that fails is the reason reported. Skip counts are
	/// left out here so the test method can report them separately.
	/// </summary>
	private string InterstitialBlockReason(string location)
	{
		if (!m_InterstitialLocations.Contains(location)) return "unknown location";
		if (IsActive()) return "advert active";
		if (GetInterstitialPaymentBlock()) return "payment block";
		if (GetInterstitialAvailableTime(location) > 0) return "blocked for " + GetInterstitialAvailableTime(location) + "s";
		// Only 0 blocks; -1, meaning unlimited, passes.
		if (GetInterstitialsRemaining(location) == 0) return "session limit reached";
		if (!m_bFill) return "no fill";
		return null;
	}

	public bool CanShowInterstitial(string location)
	{
		return InterstitialBlockReason(location) == null && GetInterstitialSkipCount(location) == 0;
	}

	public bool ShowInterstitial(string location)
	{
		if (InterstitialBlockReason(location) != null)
		{
			return false;
		}
		// With a skip count of 1 for "Results", the first request only records a skip and the
		// second one shows and resets the count, so every other request shows.
		if (GetInterstitialSkipCount(location) > 0)
		{
			m_Skipped[location] = (m_Skipped.ContainsKey(location) ? m_Skipped[location] : 0) + 1;
			return false;
		}

		m_Skipped[location] = 0;
		m_iInterstitialsShown++;
		// The cooldown runs from the start of the advert, not from its end.
		m_fInterstitialBlockedUntil = Now() + m_fAdsTimer;
		return Play(null, 0);
	}

	/// <summary>
	/// Only the fill flag and the configured locations matter here; payment, timers and limits are
	/// not checked.
	/// </summary>
	public bool HasInterstitialCache()
	{
		return m_bFill && m_InterstitialLocations.Count > 0;
	}

	public int GetInterstitialSkipCount(string location)
	{
		int skip = m_SkipCounts.ContainsKey(location) ? Convert.ToInt32(m_SkipCounts[location]) : 0;
		return Mathf.Max(0, skip - (m_Skipped.ContainsKey(location) ? m_Skipped[location] : 0));
	}

	public int GetInterstitialBlockTime()
	{
		return Mathf.Max(0, Mathf.CeilToInt(m_fInterstitialBlockedUntil - Now()));
	}

	public void SetInterstitialBlockTime(int seconds)
	{
		m_fInterstitialBlockedUntil = Now() + seconds;
	}

	public int GetInterstitialAvailableTime(string location)
	{
		// The location is not used. Example: with adsstart 30, no cooldown and Now() 12.4, the
		// result is ceil(17.6) = 18.
		return Mathf.Max(0, Mathf.CeilToInt(Mathf.Max(m_fInterstitialBlockedUntil, m_fAdsStart) - Now()));
	}

	public bool GetInterstitialPaymentBlock()
	{
		return m_bPaymentMade && m_bNoAdsPaid;
	}

	public int GetInterstitialsRemaining(string location)
	{
		// Example: with a maximum of 3 and 3 already shown, the result is 0, which blocks further
		// interstitials.
		return (m_iMaxInterstitials <= 0) ? -1 : Mathf.Max(0, m_iMaxInterstitials - m_iInterstitialsShown);
	}

	public string GetInterstitialLocations()
	{
		return LocationsJson(m_InterstitialLocations);
	}

	public string TestCanShowInterstitial(string location)
	{
		string reason = InterstitialBlockReason(location);
		// A skip count is reported only when nothing else blocks.
		return TestJson((reason == null && GetInterstitialSkipCount(location) > 0) ? "skip count " + GetInterstitialSkipCount(location) : reason);
	}
	#endregion

	#region Rewarded videos
	private string RewardedVideoBlockReason(string location)
	{
		if (!m_Rewards.ContainsKey(location)) return "unknown location";
		if (IsActive()) return "advert active";
		if (GetRewardedVideoAvailableTime(location) > 0) return "blocked for " + GetRewardedVideoAvailableTime(location) + "s";
		if (GetRewardedVideosRemaining(location) == 0) return "session limit reached";
		if (!m_bFill) return "no fill";
		return null;
	}

	public bool CanShowRewardedVideo(string location)
	{
		return RewardedVideoBlockReason(location) == null;
	}

	public bool ShowRewardedVideo(string location, string currency)
	{
		if (!CanShowRewardedVideo(location))
		{
			return false;
		}

		m_iVideosShown++;
		m_fLastVideoTime = Now();
		// The amount comes from the config and the currency from the caller.
		return Play(currency, GetRewardValueForLocation(location));
	}

	public int GetTimeSinceRewardedVideo()
	{
		// Truncated to whole seconds.
		return (m_fLastVideoTime < 0) ? -1 : (int)(Now() - m_fLastVideoTime);
	}

	// The plain network offers no fallback (AdFrameworkManager.CompleteFallback has no caller to end one)
	public string GetRewardFallbackForLocation(string location)
	{
		return string.Empty;
	}

	public int GetRewardValueForLocation(string location)
	{
		return m_Rewards.ContainsKey(location) ? Convert.ToInt32(m_Rewards[location]) : 0;
	}

	public int GetRewardedVideoAvailableTime(string location)
	{
		// Example: with videotimer 30, the last video at 100 and Now() 110.2, the result is
		// ceil(19.8) = 20; with videotimer 0, videos are never held back.
		return (m_fLastVideoTime < 0) ? 0 : Mathf.Max(0, Mathf.CeilToInt(m_fLastVideoTime + m_fVideoTimer - Now()));
	}

	public int GetRewardedVideosRemaining(string location)
	{
		return (m_iMaxVideos <= 0) ? -1 : Mathf.Max(0, m_iMaxVideos - m_iVideosShown);
	}

	public bool HasRewardedVideoCache()
	{
		return m_bFill && m_Rewards.Count > 0;
	}

	public string GetRewardedVideoLocations()
	{
		return LocationsJson(new List<object>(m_Rewards.Keys));
	}

	public string TestCanShowRewardedVideo(string location)
	{
		return TestJson(RewardedVideoBlockReason(location));
	}
	#endregion

	#region Banners and offer wall
	private string BannerBlockReason(string location)
	{
		// Banners are not checked for an active advert or a session limit.
		if (!m_BannerLocations.Contains(location)) return "unknown location";
		if (GetBannerPaymentBlock()) return "payment block";
		if (GetBannerBlockTime() > 0) return "blocked for " + GetBannerBlockTime() + "s";
		if (!m_bFill) return "no fill";
		return null;
	}

	public int GetBannerBlockTime()
	{
		return Mathf.Max(0, Mathf.CeilToInt(m_fBannerBlockedUntil - Now()));
	}

	public void SetBannerBlockTime(int seconds)
	{
		m_fBannerBlockedUntil = Now() + seconds;
	}

	public bool GetBannerPaymentBlock()
	{
		return m_bPaymentMade && m_bNoAdsPaid;
	}

	public string GetBannerLocations()
	{
		return LocationsJson(m_BannerLocations);
	}

	public string TestCanShowBanner(string location)
	{
		return TestJson(BannerBlockReason(location));
	}

	private string OfferWallBlockReason(string location)
	{
		// The offer wall has no cooldown, session limit or payment block.
		if (!m_OfferWallLocations.Contains(location)) return "unknown location";
		if (IsActive()) return "advert active";
		if (!m_bFill) return "no fill";
		return null;
	}

	public bool CanShowOfferWall(string location)
	{
		return OfferWallBlockReason(location) == null;
	}

	public bool ShowOfferWall(string location)
	{
		// Play runs only when the offer wall can show, and it carries no reward.
		return CanShowOfferWall(location) && Play(null, 0);
	}

	public string GetOfferWallLocations()
	{
		return LocationsJson(m_OfferWallLocations);
	}

	public string TestCanShowOfferWall(string location)
	{
		return TestJson(OfferWallBlockReason(location));
	}
	#endregion

	public bool IsActive()
	{
		return m_fActiveTimer > 0;
	}

	public void SetPaymentMade(int paymentMade)
	{
		// Any nonzero value counts as paid; the value is stored exactly as given.
		m_bPaymentMade = paymentMade != 0;
		PlayerPrefs.SetInt(msc_PaymentKey, paymentMade);
	}
}
