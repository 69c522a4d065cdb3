/*
 * Drives the game with scripted commands and checks its advert behaviour: the continue offer after
 * a failed drop, the popup when no video is available, the interstitials around the end of a run,
 * the no-adverts video and the development ads page. Each test boots a fresh game, moves it on
 * with Run clicks, taps and timed waits, then reads the active pages, game states, stats and sent
 * analytics events. SetAdsData swaps the advert configuration during a test so a case such as zero
 * fill can be forced. InterstitialsShown counts interstitials through analytics, so tests compare
 * against a baseline rather than an absolute count.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Adverts: the continue offer, the interstitial gates, the no-video popup and the no-adverts video.
public class AdvertTests : GameTestBase
{
	// A player who has finished a run and has a best score that a two-cat stack reaches half of
	private void StartRunWithContinueOffer()
	{
		Boot();
		Run("click AcceptButton");
		Main.SaveDataStats.IncreaseStat(cSaveDataComponent_Stats.eStats.GAMES_COMPLETED, 1);
		Main.SaveDataPlayer.TrySetHighScore(1.0f);
		CompleteFTUEAndReboot();
		Run("tap");
		Run("wait 2");
		Run("tap");
		Run("wait 4");
		// The tap lands at a tenth of the screen width and half its height, and the continue offer
		// must follow within five seconds.
		Run("tap " + Screen.width / 10 + " " + Screen.height / 2);
		Assert.True(Engine.RunUntil(() => cHost.GetActivePages().Contains("CONTINUE_SCREEN"), 5.0f), "no continue offer");
	}

	private static void SetAdsData(string sChanges)
	{
		// sChanges is spliced in before the two closing braces, inside the ads object, so it must
		// begin with a comma, as in ",\"fill\":0"; an empty string keeps the base settings
		// unchanged.
		Main.AdFrameworkInterface.SetNewData("{\"ads\":{\"locations\":[\"GameOver_Int\",\"GameOver_Alt_Int\"],\"rewards\":{\"Continue\":1,\"AdsPopup\":30},\"adstimer\":0,\"duration\":2" + sChanges + "}}");
	}

	private static int InterstitialsShown()
	{
		// Counts every matching event sent so far in the whole session, so callers take a count
		// first and compare against it.
		return GameAnalyticsSDK.GameAnalytics.SentEvents.Count(e => e.EventId.StartsWith("Interstitial:Shown:"));
	}

	[Fact]
	public void Continue_TheVideoTakesTheSameRunOn_WithoutTheFallenCat()
	{
		StartRunWithContinueOffer();
		Run("wait 1");
		Assert.Contains("TimerText: 4", cHost.GetVisibleTexts());

		Run("click ContinueVideoButton");
		Assert.True(Main.AdFrameworkInterface.IsActive());
		Run("wait 3");
		Assert.Equal(cCatStackManager.eState.PLAYING, Main.CatStackManager.GetState());
		Assert.Equal(new[] { "HUD_SCREEN" }, cHost.GetActivePages());
		Assert.Equal(2, Object.FindObjectsOfType<cStackable>().Length);
		Assert.True(Main.CatStacker.m_StackSummit.y > 0.5f);
		Assert.Equal(1, Main.SaveDataStats.GetStatAsInt(cSaveDataComponent_Stats.eStats.CONTINUES_TAKEN, cSaveDataComponent_Stats.eStatType.SAVE_STAT));
	}

	[Fact]
	public void Continue_WhenTheCountdownEnds_TheRunEnds()
	{
		StartRunWithContinueOffer();
		// Six seconds outlasts the countdown, which reads 4 after one second in the test above.
		Run("wait 6");
		Assert.DoesNotContain("CONTINUE_SCREEN", cHost.GetActivePages());
		Assert.NotEqual(cCatStackManager.eState.PLAYING, Main.CatStackManager.GetState());
		// The state leaves PLAYING at once but reaches SHOWING_RESULTS only later, so this polls
		// for up to 20 seconds.
		Assert.True(Engine.RunUntil(() => Main.CatStackManager.GetState() == cCatStackManager.eState.SHOWING_RESULTS, 20.0f));
	}

	[Fact]
	public void NoFill_ShowsTheNoVideoPopup_WhichClosesOnItsButton()
	{
		StartRunWithContinueOffer();
		// With fill set to 0 the video click opens the no-video page instead of starting an
		// advert.
		SetAdsData(",\"fill\":0");
		Run("click ContinueVideoButton");
		Assert.Contains("NO_ADVERTS_SCREEN", cHost.GetActivePages());
		Assert.False(Main.AdFrameworkInterface.IsActive());

		Run("click NoAdsCloseButton");
		Run("wait 1");
		Assert.DoesNotContain("NO_ADVERTS_SCREEN", cHost.GetActivePages());
	}

	[Fact]
	public void InterstitialGates_ShowAnAdvertThenCarryOn_AndNoneOnceRemoveAdsIsOwned()
	{
		StartRun(true);
		SetAdsData(string.Empty);
		int nShown = InterstitialsShown();
		PlayRunToResults(0);
		Assert.Equal(nShown + 1, InterstitialsShown());

		Run("click ContinueButton");
		Assert.Equal(cGameManager.eState.ADS_SHOW_INTERSTITIAL_THEN_CARRY_ON, Main.GameManager.m_State);
		Assert.True(Main.AdFrameworkInterface.IsActive());
		Run("wait 3");
		Assert.Equal(cGameManager.eState.TITLE_SCREEN, Main.GameManager.m_State);

		Soomla.Store.StoreInventory.GiveItem("remove_adverts_01", 1);
		Run("tap");
		Run("wait 2");
		PlayRunToResults(0);
		Run("click ContinueButton");
		// Once remove_adverts_01 is owned, ContinueButton goes straight to the title without
		// passing through the advert state.
		Assert.Equal(cGameManager.eState.TITLE_SCREEN, Main.GameManager.m_State);
		Assert.Equal(nShown + 2, InterstitialsShown());
	}

	[Fact]
	public void NoAdvertsVideo_BlocksInterstitialsForItsMinutes()
	{
		Boot();
		Run("click AcceptButton");
		Run("wait 1");
		Run("click NoAdsButton");
		Run("click NoAdsVideoButton");
		Run("wait 3");
		Assert.DoesNotContain("NO_ADVERTS_SCREEN", cHost.GetActivePages());
		// The block time is in seconds, and the lower bound allows for the time that passes after
		// the video ends.
		Assert.InRange(Main.AdFrameworkInterface.GetInterstitialBlockTime(), 29 * 60, 30 * 60);
		Assert.False(Main.AdFrameworkInterface.CanShowInterstitial("GameOver_Int"));
	}

	[Fact]
	public void AdsTestPage_InADevelopmentBuild_ShowsTheNetworksBlockTimesCachesAndCounts()
	{
		Boot("--development");
		Run("click AcceptButton");
		Main.AdFrameworkInterface.SetInterstitialBlockTime(90);
		Run("wait 1.5");
		// A block time of 90 set 1.5 seconds earlier reads 89 here, and the whole text must match
		// exactly, line breaks included.
		Assert.Contains("StatInfo_Interstitial: Payment blocked: false\nSkip count; 0\nBlock time: 89\nAvailable time: 89\nRemaining: -1 Cached: true", cHost.GetVisibleTexts());
		Assert.Contains("StatInfo_Videos: Can show: true\nAvailable time: 0\nRemaining: -1 Cached: true", cHost.GetVisibleTexts());
	}
}
