/*
 * Covers the main game flow from boot to play: the privacy prompt and consent, tap-to-play with
 * its tutorial and ignored taps, pause, resume and quit, save files, and the shape draw. Each test
 * boots the game, drives it with Run commands and checks the active pages, states and stored data.
 * The assembly attribute turns off xUnit's parallel test runs for the whole assembly. As a result,
 * tests that share the static Main, cHost, the analytics stubs and the data folder run one at a
 * time.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameFlowTests : GameTestBase
{
	[Fact]
	public void Start_ShowsPrivacyOverTheTitle_AndAcceptingReachesTheListeners()
	{
		Boot();
		Assert.Equal(new[] { "CHALLENGE_SCREEN", "GENERIC_TITLE_SCREEN", "PRIVACY_SCREEN", "TITLE_SCREEN", "U_I_BACKGROUND_SCREEN" }, cHost.GetActivePages());
		Assert.Contains("TapToPlayText: TAP TO PLAY", cHost.GetVisibleTexts());
		// Before consent, neither analytics library is started.
		Assert.False(GameAnalyticsSDK.GameAnalytics.Initialized);
		Assert.False(AppsFlyer.Initialized);

		Run("click AcceptButton");
		Run("wait 1");
		Assert.DoesNotContain("PRIVACY_SCREEN", cHost.GetActivePages());
		Assert.True(GameAnalyticsSDK.GameAnalytics.Initialized);
		Assert.True(AppsFlyer.Initialized);
	}

	[Fact]
	public void Consent_IsAskedOnce_AndKnownListenersAreToldAtStart()
	{
		Boot();
		Run("click AcceptButton");
		// The second boot reads the stored consent, so there is no prompt and AppsFlyer starts
		// without a click.
		Boot();
		Assert.DoesNotContain("PRIVACY_SCREEN", cHost.GetActivePages());
		Assert.True(AppsFlyer.Initialized);
	}

	[Fact]
	public void TapToPlay_StartsARun_WithTheTutorialOnAFirstRun()
	{
		Boot();
		Run("click AcceptButton");
		Run("wait 1");
		Run("tap");
		Run("wait 1");
		Assert.Equal(cCatStackManager.eState.PLAYING, Main.CatStackManager.GetState());
		// On a first run the tutorial page is the only page shown.
		Assert.Equal(new[] { "F_T_U_E_SCREEN" }, cHost.GetActivePages());
	}

	[Fact]
	public void TapToPlay_IgnoresTapsAtTheScreenEdge_AndWhileAnotherPageIsOpen()
	{
		Boot();
		// Neither a tap while the privacy page is open nor a tap ten pixels short of Screen.height
		// leaves the title.
		Run("tap");
		Run("tap " + Screen.width / 2 + " " + (Screen.height - 10));
		Run("wait 1");
		Assert.Equal(cGameManager.eState.TITLE_SCREEN, Main.GameManager.m_State);

		Run("click AcceptButton");
		Run("wait 1");
		Run("tap " + Screen.width / 2 + " " + (Screen.height - 10));
		Run("wait 1");
		Assert.Equal(cGameManager.eState.TITLE_SCREEN, Main.GameManager.m_State);
	}

	[Fact]
	public void PauseResumeAndQuit_ReturnToTheTitle()
	{
		Boot();
		Run("click AcceptButton");
		CompleteFTUEAndReboot();
		Run("tap");
		Run("wait 1");
		Assert.Equal(new[] { "HUD_SCREEN" }, cHost.GetActivePages());

		Run("click PauseButton");
		Assert.Equal(cCatStackManager.eState.PAUSED, Main.CatStackManager.GetState());
		Assert.Equal(0.0f, Time.timeScale);
		Run("click ResumeButton");
		// The run is only back in PLAYING at a time scale of 1 after this four-second wait
		// following Resume.
		Run("wait 4");
		Assert.Equal(cCatStackManager.eState.PLAYING, Main.CatStackManager.GetState());
		Assert.Equal(1.0f, Time.timeScale);
		Assert.DoesNotContain("PAUSE_SCREEN", cHost.GetActivePages());

		Run("click PauseButton");
		Run("click QuitButton");
		Run("wait 1");
		Assert.Equal(cGameManager.eState.TITLE_SCREEN, Main.GameManager.m_State);
		// Quitting leaves the same title pages as at boot, minus the privacy page.
		Assert.Equal(new[] { "CHALLENGE_SCREEN", "GENERIC_TITLE_SCREEN", "TITLE_SCREEN", "U_I_BACKGROUND_SCREEN" }, cHost.GetActivePages());
	}

	[Fact]
	public void SaveData_IsEncryptedOnDisk_AndReadBackOnTheNextStart()
	{
		Boot();
		Main.SaveDataPlayer.TrySetHighScore(42.0f);
		Main.SaveDataManager.SaveGame();
		byte[] file = File.ReadAllBytes(Directory.GetFiles(m_sDataPath, "player.dat", SearchOption.AllDirectories).Single());
		// The class name does not appear in the raw bytes, which shows the file is not a plain
		// serialized stream.
		Assert.DoesNotContain("cSaveDataPlayer", System.Text.Encoding.ASCII.GetString(file));

		Boot();
		Assert.Equal(42.0f, Main.SaveDataPlayer.GetHighScore());
	}

	// A save data component that keeps the object its save file was read into
	private class cKeptSaveData : ElneRex.SaveData.cSaveDataComponent
	{
		/// <summary>
		/// Stays null until a load hands over an object; the test clears it so it can tell whether
		/// the second load produced anything.
		/// </summary>
		public object m_Loaded;

		public override void ObjectToSaveData(object obj)
		{
			// The loaded object is kept rather than applied, so the test can inspect what the file
			// held.
			m_Loaded = obj;
		}
	}

	[Fact]
	public void SaveFile_ReadsBackItsOwnSaveData_ButNoOtherSerializableType()
	{
		Boot();
		cKeptSaveData saves = new GameObject("Saves").AddComponent<cKeptSaveData>();
		cSaveDataComponent_Stats.cSaveDataStats stats = new cSaveDataComponent_Stats.cSaveDataStats();
		stats.IncreaseStat(cSaveDataComponent_Stats.eStats.BEST_SCORE, 7);
		saves.SaveData = stats;
		saves.SaveFile("kept.dat");
		saves.LoadFile("kept.dat");
		Assert.Equal(7, ((cSaveDataComponent_Stats.cSaveDataStats)saves.m_Loaded).GetStatAsInt(cSaveDataComponent_Stats.eStats.BEST_SCORE));

		saves.m_Loaded = null;
		using (FileStream file = File.Create(Path.Combine(Application.persistentDataPath, "kept.dat")))
		{
			// A valid BinaryFormatter stream of a different type, List<string>, is written over
			// kept.dat, and loading it must leave m_Loaded null.
			new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(file, new System.Collections.Generic.List<string> { "cat" });
		}
		saves.LoadFile("kept.dat");
		Assert.Null(saves.m_Loaded);
	}

	[Fact]
	public void DifficultyManager_DrawsEveryEasyShapeOnceARound()
	{
		Boot();
		Main.DifficultyManager.ResetDifficulty();
		Main.DifficultyManager.DetermineNextDifficulty();
		// Sixteen draws after a reset, once sorted, must equal SHAPE_01 and the fifteen types
		// after it; the order may vary, but each type appears exactly once.
		int[] drawn = Enumerable.Range(0, 16).Select(i => Main.DifficultyManager.GetNextStackableType()).ToArray();
		Assert.Equal(Enumerable.Range((int)GameEnums.eStackableType.SHAPE_01, 16), drawn.OrderBy(n => n));
	}
}
