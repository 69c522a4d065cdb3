/*
 * Global static registry that lets any script reach the game's managers and screens. Each field is
 * assigned by its own component, as cThemeManager.Awake does for ThemeManager, and stays null
 * until then. The static constructor runs on the first touch of Main, seeding Unity's random
 * generator and fixing portrait orientation. The save-data and GameConfig properties forward to
 * registered components on every read, so they throw if read before those components register. The
 * debug helpers are compiled in only for editor and development builds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;
using System.Diagnostics;

public static class Main
{
	//Manager References
	public static ElneRex.RalsaTro RalsaTro;
	public static cHUDFPS HUDFPS;
	public static cUIManager UIManager;
	public static cCurrencyDealer Coins;
	public static cSimpleStoreItem NoAds;
	public static cNoAdScreen NoAdScreen;
	public static cTitleScreen TitleScreen;
	public static cFTUEScreen FTUEScreen;
	public static cGameManager GameManager;
	public static cTimeManager TimeManager;
	public static cAudioManager AudioManager;
	public static cInputManager InputManager;
	public static cPopupManager PopupManager;
	public static cThemeManager ThemeManager;
	public static cPrivacyScreen PrivacyScreen;
	public static ElneRex.cRateMeManager RateMeManager;
	public static cPickupManager PickupManager;
	public static cCameraManager CameraManager;
	public static cSettingsScreen SettingsScreen;
	public static cQualityManager QualityManager;
	public static cDeepLinkManager DeepLinkManager;
	public static ElneRex.Store.cFatStoreManager FatStoreManager;
	public static cVideoAdsManager VideoAdsManager;
	public static ElneRex.ZendeNor.cFacebookManager FacebookManager;
	public static ElneRex.SaveData.cSaveDataManager SaveDataManager;
	public static ElneRex.FFMessageManager FFMessageManager;
	public static cBoundedCurrencyDealer LockerKeys;
	public static cDebugConsoleManager DebugConsole;
	public static cAnalyticsManager AnalyticsManager;
	public static cSingleSelectionCategory Characters;
	public static cBackgroundManager BackgroundManager;
	public static cTweakablesManager TweakablesManager;
	public static ElneRex.ZendeNor.cGameCircleManager GameCircleManager;
	public static ElneRex.ZendeNor.cGameCenterManager GameCenterManager;
	public static ElneRex.RemoteData.cRemoteDataManager RemoteDataManager;
	public static AdFrameworkManager AdFrameworkManager;
	public static cUserHistoryManager UserHistoryManager;
	public static cInAppPurchaseMonitor InAppPurchasing;
	public static ElneRex.UI.cUIBackButtonManager BackButtonManager;
	public static ElneRex.ZendeNor.cSocialPlayerManager SocialPlayerManager;
	public static AdFrameworkInterface AdFrameworkInterface;
	public static ElneRex.ZendeNor.cGoogleServicesManager GoogleServicesManager;
	public static cI2GlobalParametersManager I2GlobalParameters;
	public static cCrossPromoVideoPlayer CrossPromoVideoPlayer;
	public static cSaveDataComponent_Stats SaveDataComponentStats;
	public static cRemoteDataObjectManager RemoteDataObjectManager;
	public static ElneRex.cUserNotificationManager UserNotificationManager;
	public static cSaveDataComponent_Player SaveDataComponentPlayer;
	public static ElneRex.SaveData.cSaveDataComponent_Achievements SaveDataComponentAchievements;
	
	//  BALL BLAST Managers
	public static cCatStackManager CatStackManager;
	public static cPooling Pooling;
	public static cEffectsPooling EffectsPooling;
    public static cCatStacker CatStacker;
    public static cDifficultyManager DifficultyManager;
	
	//Screens
	public static cHUDScreen HUDScreen;
	public static cStackScoringScreen StackScoringScreen;
    public static cContinueScreen ContinueScreen;
    public static cResultsScreen ResultsScreen;
	public static cChallengeManager ChallengeManager;
	public static cChallengeScreen ChallengeScreen;
	public static cUnlockScreen UnlockScreen;
	public static cCatDetailsScreen CatDetailsScreen;
	public static cXpBar m_TopBarXpBar;
	public static cDebugAdLocationScreen AdLocationsScreen;
	public static cStoreScreen StoreScreen;
	public static cCrossPromoDebugScreen CrossPromoDebugScreen;
    public static cCreditsScreen CreditsScreen;

    //Helpers
    private static Dictionary<Type, object> m_InitialisedClasses = new Dictionary<Type, object>();
    /// <summary>
    /// Grows by one line per ClassInitialised call, in call order, for
    /// ShowScriptExecutionDebugMessage to print.
    /// </summary>
    private static string m_ScriptExecutionDebugMessage = string.Empty;

    static Main()
    {
        // Uses the millisecond part of the current time, so the seed is one of 0 to 999.
        UnityEngine.Random.InitState(DateTime.Now.Millisecond);
        Screen.orientation = ScreenOrientation.Portrait;
    }

    public static cSaveDataComponent_Stats.cSaveDataStats SaveDataStats
    {
        // Fetched from the component on each read rather than cached.
        get { return SaveDataComponentStats.GetSaveData(); }
    }
    public static cSaveDataComponent_Player.cSaveDataPlayer SaveDataPlayer
    {
        get { return SaveDataComponentPlayer.GetSaveData(); }
    }
    public static ElneRex.SaveData.cSaveDataComponent_Achievements.cSaveDataAchievements SaveDataAchievements
    {
        get { return SaveDataComponentAchievements.GetSaveData(); }
    }

    public static cGameplayConfiguration GameConfig
    {
        get { return CatStackManager.m_Configuration; }
    }

	//Use this to check that every script in the game has been run.
	[Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD")]
    public static void ClassInitialised(object script)
    {
		// The Conditional attributes remove calls, including their argument evaluation, from
		// builds that define neither UNITY_EDITOR nor DEVELOPMENT_BUILD. A second instance of an
		// already recorded type logs an error naming both and is not stored, but it is still
		// appended to the execution log.
		if(m_InitialisedClasses.ContainsKey(script.GetType()) == false)
		{
			m_InitialisedClasses.Add(script.GetType(), script);
		}
		else
		{
			UnityEngine.Debug.LogError("Class " + script + " already initialised -> " + m_InitialisedClasses[script.GetType()]);
		}

        // Time.frameCount tags each entry, so execution order can be read across frames.
        m_ScriptExecutionDebugMessage += "[" + Time.frameCount + "] " + script + "\n";
    }

    [Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD")]
    public static void ShowScriptExecutionDebugMessage()
    {
        UnityEngine.Debug.LogWarning(m_ScriptExecutionDebugMessage);
    }

	/// <summary>
	/// This method, named Debug, hides UnityEngine.Debug inside Main, which is why the other
	/// helpers spell out UnityEngine.Debug; it registers the object's type and instance with
	/// cDebugMenu.
	/// </summary>
	[Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD")]
    public static void Debug(object obj, bool all = false)
    {
        cDebugMenu.AddDebugClass(obj.GetType(), obj, all);
    }
}
