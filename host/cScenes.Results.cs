/*
 * Builds the XP pickup and its flight settings, the title's top XP bar, the results page and the
 * unlock page. The single pickup entry is of the XP type; XpBar gives each bar a pickup
 * destination, XP_BAR_TITLE for the title's bar and XP_BAR_RESULTS for the results page's. The
 * results page gets its video controller here, and BuildAds later finds this page by name to
 * configure it, so BuildResults must run first.
 */
using UnityEngine;
using UnityEngine.UI;

// The end of a run in the "Main" scene: the title's best score and XP bar, the results page (score, best,
// XP bar fed by the XP pickups, level-up gift, continue) and the unlock page.
public static partial class cScenes
{
	private static void BuildResults(GameObject ui, Transform title)
	{
		cPickupManager pickupManager = Get<cPickupManager>();
		// With no parent the pickup is a root object outside the UI, and MakePrefab turns it into
		// a template instead of a live object.
		GameObject pickup = Ui("XPPickup", null);
		pickup.AddComponent<Image>();
		pickup.AddComponent<cPickup>();
		Engine.MakePrefab(pickup);
		// One 0-to-1 line shared by the movement and scale curves; only the bend curve is left
		// empty.
		AnimationCurve linear = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);
		pickupManager.m_AllPickups = new[]
		{
			new cPickupManager.cPickupData
			{
				// The only entry, of the XP type: 5 pickups at most, 0.1 s apart, exploding over
				// 0.3 s within a radius of 50, waiting 0.2 s, then flying for 0.5 s.
				m_PickupPrefab = pickup.GetComponent<cPickup>(), m_StartingCapacity = 5, m_MaxSpawn = 5, m_EffectsOnlyOnFirst = true,
				m_DelayPerPickup = 0.1f, m_StartScale = 1.0f, m_ExplodeMovementCurve = linear, m_ExplodeScaleCurve = linear, m_ExplodeRadius = 50.0f,
				m_ExplodeScale = 1.0f, m_ExplodeTime = 0.3f, m_WaitTime = 0.2f, m_FlightMovementCurve = linear, m_FlightBendCurve = new AnimationCurve(),
				m_FlightScaleCurve = linear, m_FlightScale = 1.0f, m_FlightTime = 0.5f, m_PickupType = cPickupManager.ePickupType.XP
			}
		};

		// The flag marks this bar as the title's top bar, unlike the results page's bar.
		XpBar(title, "TopBarXpBar", cPickupManager.ePickupDestination.XP_BAR_TITLE).m_bTopBar = true;

		// The video controller added here is configured by BuildAds for the double-XP video, which
		// finds the page by its name.
		Transform results = Page(ui, cPage.ePage.RESULTS_SCREEN, typeof(cVideoAdController), typeof(cResultsScreen));
		cResultsScreen resultsScreen = results.GetComponent<cResultsScreen>();
		resultsScreen.m_HighscoreText = Localized(results, "HighscoreText", "UI/General/HighscoreValue");
		resultsScreen.m_NewHighscore = Localized(results, "NewHighscoreText", "UI/General/NewHighscore").gameObject;
		resultsScreen.m_XPBar = XpBar(results, "XPBar", cPickupManager.ePickupDestination.XP_BAR_RESULTS);
		// The point on the results page where score pickups set off.
		Ui("ScoreSource", results).AddComponent<cPickupSource>().m_PickupSource = cPickupManager.ePickupSource.GAME_SCORE;
		resultsScreen.m_ScaleHolder = Ui("ScaleHolder", results).GetComponent<RectTransform>();
		resultsScreen.m_ScaleHolder.sizeDelta = new Vector2(600.0f, 900.0f);
		resultsScreen.m_LevelUpPrizeButton = Button(results, "GiftButton", "UI/FreeGiftScreen/Tap To Open", resultsScreen.XPGiftButtonPressed).gameObject;
		resultsScreen.m_ContinueButton = Button(results, "ContinueButton", "CONTINUE", cButton.eButton.RESULTS_CONTINUE).gameObject;
		resultsScreen.m_ContinueButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(0.0f, -700.0f);
		Button(results, "ShareButton", "UI/General/Share", cButton.eButton.GAME_RESULT_SHARE).anchoredPosition = new Vector2(0.0f, -550.0f);

		Transform unlock = Page(ui, cPage.ePage.UNLOCK_SCREEN, typeof(cUnlockScreen));
		Button(unlock, "UnlockContinueButton", "CONTINUE", unlock.GetComponent<cUnlockScreen>().ContinueButtonPressed);
	}

	// An XP bar with its level text and fill, where the XP pickups of its destination land
	private static cXpBar XpBar(Transform parent, string sName, cPickupManager.ePickupDestination eDestination)
	{
		GameObject go = Ui(sName, parent);
		cXpBar bar = go.AddComponent<cXpBar>();
		bar.m_LevelText = Label(go.transform, sName + "LevelText", string.Empty);
		bar.m_FillImage = Ui(sName + "Fill", go.transform).AddComponent<Image>();
		bar.m_FillImage.type = Image.Type.Filled;
		// The destination sits on the bar's own object, so pickups land on the bar itself.
		bar.m_PickupDestination = go.AddComponent<cPickupDestination>();
		bar.m_PickupDestination.m_PickupDestination = eDestination;
		return bar;
	}
}
