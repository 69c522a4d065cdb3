/*
 * Checks the game's dealings with the device through the lines the host writes to m_Output and
 * what the analytics stubs record. The notification tests send the game to the background and
 * parse the printed alarm line, whose fourth word is the delay in seconds. The sharing test checks
 * the printed activity and the file it names. The analytics tests read GameAnalytics.SentEvents
 * and the AppsFlyer state, and the revenue test calls the analytics manager's private purchase
 * handler by reflection under a French culture. The FPS window is read from GUI.texts in a
 * development build.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using GameAnalyticsSDK;
using UnityEngine;
using Xunit;

// The device's part: local notifications and the launch deep link, sharing the results, analytics after consent, the debug bar.
public class DeviceTests : GameTestBase
{
	[Fact]
	public void Background_SchedulesTheAllowedNotificationInTheCurrentLanguage_ForegroundCancelsIt_AndALaunchExtraSetsTheDeepLinkTag()
	{
		Boot();
		Run("click AcceptButton");
		Run("click SettingsButton");
		Run("click FrenchButton");
		Run("background");
		// Exactly one alarm line must be printed, and it must carry the French text because of the
		// earlier language switch.
		string[] alarms = m_Output.ToString().Split('\n').Where(s => s.StartsWith("device: alarm")).ToArray();
		Assert.Single(alarms);
		Assert.Contains("TITLE_EXTRA=Cat Stack, TEXT_EXTRA=Ton cadeau gratuit est prêt ! Reviens l'ouvrir.", alarms[0]);

		Run("foreground");
		// EndsWith requires the cancel to be the last thing printed after returning to the
		// foreground.
		Assert.EndsWith("device: getSystemService(notification).cancelAll()", m_Output.ToString().TrimEnd());

		// A launch extra of deepLink=level5 given at boot sets the tag to the value after the
		// equals sign.
		Boot("--launch-extra", "deepLink=level5");
		Assert.Equal("level5", Main.DeepLinkManager.GetDeepLinkTag());
	}

	[Fact]
	public void Background_WithoutTranslation_SchedulesTheNotificationsOwnTextWithItsTimeLeft()
	{
		Boot();
		Main.UserNotificationManager.m_UseI2Transalation = false;
		// With translation off, the body comes from the component's own text, and [TimeLeft] is
		// filled in with the remaining time, here 1 day.
		Main.UserNotificationManager.m_LocalNotifications[0].m_TextOptions[0].m_NotificationBody = "Your free gift is ready in [TimeLeft]!";
		Run("background");
		Assert.Contains("TEXT_EXTRA=Your free gift is ready in 1 day!,", m_Output.ToString());
	}

	[Fact]
	public void Background_AScheduleNotShownBeforeNine_FiresTomorrowFromNine()
	{
		Boot();
		Main.UserNotificationManager.m_LocalNotificationSchedule[0].m_Rules.Add(new ElneRex.cUserNotificationManager.cScheduleRules
		{
			m_Rule = ElneRex.cUserNotificationManager.eScheduleRule.DONT_SHOW_BEFORE,
			m_Time = ElneRex.cUserNotificationManager.eScheduleTimes._0900
		});
		Run("background");
		string sAlarm = m_Output.ToString().Split('\n').Single(s => s.StartsWith("device: alarm in "));
		// The fourth space-separated word of "device: alarm in N" is the delay in seconds; for
		// example, at 23:00 a delay of 36000 fires at 09:00 tomorrow.
		DateTime fire = DateTime.Now.AddSeconds(int.Parse(sAlarm.Split(' ')[3]));
		Assert.Equal(DateTime.Today.AddDays(1), fire.Date);
		// The two-second margin below 09:00 allows for the time between scheduling the alarm and
		// reading DateTime.Now here.
		Assert.True(fire.TimeOfDay >= new TimeSpan(8, 59, 58), sAlarm);
	}

	[Fact]
	public void TheResultsScreenshot_IsSharedWithTheDevice()
	{
		StartRun(true);
		PlayRunToResults(1);
		string sImage = Path.Combine(Application.temporaryCachePath, "images", "screenshot_image.png");
		// Any screenshot left over from an earlier test is removed, so the checks below see the
		// file that this share writes.
		if (File.Exists(sImage))
		{
			File.Delete(sImage);
		}
		Run("click ShareButton");

		Assert.Contains("device: startActivity EXTRA_STREAM=" + sImage, m_Output.ToString());
		// 0x89 is the first byte of the PNG signature, so the shared file is a PNG image.
		Assert.Equal(0x89, File.ReadAllBytes(sImage)[0]);
	}

	[Fact]
	public void Analytics_SendNothingBeforeConsent_AndARunsProgressionAndDesignEventsAfter()
	{
		Boot();
		Run("wait 3");
		// Before consent, three seconds on the title send no events and leave AppsFlyer
		// uninitialised.
		Assert.Empty(GameAnalytics.SentEvents);
		Assert.False(AppsFlyer.Initialized);

		Run("click AcceptButton");
		CompleteFTUEAndReboot();
		Run("tap");
		Run("wait 2");
		PlayRunToResults(1);
		string[] events = GameAnalytics.SentEvents.Select(e => e.Category + " " + e.EventId).ToArray();
		Assert.Contains("progression Start:Level2", events);
		Assert.Contains(events, e => e.StartsWith("design Death:Score:"));
		Assert.Contains("design 03_Results", events);
		Assert.Contains("progression Fail:Level2", events);
		Assert.True(AppsFlyer.Initialized);
	}

	[Fact]
	public void AnInAppPurchase_ReportsItsLocalPriceAsRevenue()
	{
		Boot();
		Run("click AcceptButton");
		Soomla.Store.PurchasableVirtualItem noAds = (Soomla.Store.PurchasableVirtualItem)Soomla.Store.StoreInfo.GetItemByItemId("remove_adverts_01");
		Soomla.Store.MarketItem market = ((Soomla.Store.PurchaseWithMarket)noAds.PurchaseType).MarketItem;
		// The price is in French format with a comma decimal, and the culture is switched to fr-FR
		// while the handler runs; the finally block restores the culture for the tests that
		// follow.
		market.MarketPriceAndCurrency = "1,99 €";
		market.MarketCurrencyCode = "EUR";
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
		try
		{
			typeof(cAnalyticsManager).GetMethod("onMarketPurchase", BindingFlags.NonPublic | BindingFlags.Instance)
				.Invoke(Main.AnalyticsManager, new object[] { noAds, "token", new Dictionary<string, string>() });
		}
		finally
		{
			CultureInfo.CurrentCulture = culture;
		}

		// AppsFlyer gets the revenue written with a dot, 1.99, while the GameAnalytics business
		// event carries the amount in minor units, 199.
		Assert.Equal("1.99", AppsFlyer.SentEvents.Single(e => e.Key == "af_purchase").Value["af_revenue"]);
		GAEvent business = GameAnalytics.SentEvents.Single(e => e.Category == "business");
		Assert.Matches("^EUR:[^:]+:remove_adverts_01:IAP$", business.EventId);
		Assert.Equal(199, business.Value);
	}

	[Fact]
	public void DevelopmentBuild_DebugBarFPSWindow_ShowsAverageAndLowest_AndResetsTheLowest()
	{
		Boot();
		// A normal build draws no debug GUI text at all.
		Assert.Empty(GUI.texts);

		Boot("--development");
		Run("gui FPS_Graph");
		Run("wait 1");
		// At a steady 60 frames a second, both the average and the lowest read 60.00, matched
		// exactly as the window prints them.
		Assert.Contains("Curent Avg: 60.00", GUI.texts);
		Assert.Contains("Lowest Ever: 60.00", GUI.texts);

		// After the reset, the steady frame rate brings the lowest value straight back to 60.00.
		Run("gui Reset lowest");
		Run("wait 1");
		Assert.Contains("Lowest Ever: 60.00", GUI.texts);
	}
}
