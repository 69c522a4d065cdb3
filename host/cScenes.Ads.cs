using UnityEngine;
using UnityEngine.UI;

// The adverts' pages in the "Main" scene: the continue offer with its countdown and video, the video-loading
// page, the no-video popup, the results page's double-XP video, and a development build's ads test page.
public static partial class cScenes
{
	private static void BuildAds(GameObject ui)
	{
		Transform continuePage = Page(ui, cPage.ePage.CONTINUE_SCREEN, typeof(cVideoAdController), typeof(cContinueScreen));
		cContinueScreen continueScreen = continuePage.GetComponent<cContinueScreen>();
		Localized(continuePage, "SecondChanceText", "UI/ContinueScreen/SecondChance");
		continueScreen.m_TimerImage = Ui("TimerImage", continuePage).AddComponent<Image>();
		continueScreen.m_VideoButton = Button(continuePage, "ContinueVideoButton", "WATCH VIDEO", continueScreen.TimerButtonPressed).gameObject;
		RectTransform skip = Button(continuePage, "ContinueSkipButton", "UI/Continue/TapToSkip", () => continueScreen.Dismiss());
		skip.anchoredPosition = new Vector2(0.0f, -600.0f);
		// The continue video goes through the continue screen (its countdown waits for the video), not straight to the controller
		cVideoAdController continueVideo = continuePage.GetComponent<cVideoAdController>();
		continueVideo.m_eAdType = cVideoAdsManager.eAdType.CONTINUE_GAME;
		continueVideo.m_VideoButton = continueScreen.m_VideoButton;
		continueVideo.m_eControllingPage = cPage.ePage.CONTINUE_SCREEN;

		Transform loading = Page(ui, cPage.ePage.VIDEO_LOADING_SCREEN);
		Localized(loading, "LoadingVideoText", "UI/LoadingVideoScreen/LoadingVideo");
		Localized(loading, "PleaseWaitText", "UI/LoadingVideoScreen/PleaseWait");

		// The no-adverts popup: the title's No Ads button opens it to watch a video for a while without adverts, and it tells when no video can be had
		Transform noAds = Page(ui, cPage.ePage.NO_ADVERTS_SCREEN, typeof(cVideoAdController), typeof(cNoAdScreen));
		Localized(noAds, "NoAdsTitleText", "UI/Adverts/Title");
		Localized(noAds, "NoAdsDescriptionText", "UI/Adverts/TopDescription");
		Button(noAds, "NoAdsCloseButton", "UI/Adverts/NoThanks", () => Main.PopupManager.ClosePopup());
		cVideoAdController disableAds = VideoController(noAds, cVideoAdsManager.eAdType.DISABLE_ADS, Button(noAds, "NoAdsVideoButton", "WATCH VIDEO", cButton.eButton.NONE).gameObject);
		disableAds.m_eControllingPage = cPage.ePage.NO_ADVERTS_SCREEN;
		disableAds.m_VideoButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(0.0f, -300.0f);

		// A development build shows the ads test page over the game: the network's block times, caches and counts
		if (Debug.isDebugBuild)
		{
			GameObject adsTest = Ui("AdsTestScreen", ui.transform);
			adsTest.AddComponent<cAdsTestScreen>();
			adsTest.AddComponent<cDebugAdLocationScreen>();
		}

		Transform results = ui.transform.Find(cPage.ePage.RESULTS_SCREEN.ToString());
		VideoController(results, cVideoAdsManager.eAdType.DOUBLE_REWARD, Button(results, "DoubleXPButton", "x2", cButton.eButton.NONE).gameObject);
	}

	// A screen's watch-a-video controller (on the screen's own object) with the button it shows, which asks it for the video
	private static cVideoAdController VideoController(Transform screen, cVideoAdsManager.eAdType eAdType, GameObject button)
	{
		cVideoAdController controller = screen.GetComponent<cVideoAdController>();
		controller.m_eAdType = eAdType;
		controller.m_VideoButton = button;
		button.GetComponent<Button>().onClick.AddListener(controller.AttemptToWatchVideo);
		return controller;
	}
}
