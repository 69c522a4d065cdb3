/*
 * Checks the challenge flow by booting the game into chosen save states and then playing it with
 * scripted commands. BootWithChallenges writes the completed-game stat, a number of finished
 * challenges and optionally one current challenge into the save data before the reboot, so each
 * test starts from a known challenge. Progress and ChallengeText read the panel's bar and its
 * visible text line. The tests compare these readings across runs, prize collection, skips and
 * restarts.
 */
using Scripts.Cat;
using UnityEngine;
using Xunit;

// Challenges: the title's challenge panel after the first runs, progress from play, the prize's XP, new challenges
// after the refresh time or through a video, and progress kept over a restart.
public class ChallengeTests : GameTestBase
{
	// A player past the tutorial who has finished the runs the challenges wait for, holding the configuration's challenge if one is given
	private void BootWithChallenges(int nChallengesComplete, int nChallenge, int nQuantity, bool bComplete)
	{
		Boot();
		Run("click AcceptButton");
		// Raising GAMES_COMPLETED to the configured count is what brings challenges in; the first
		// test shows that one run fewer leaves the panel without a challenge.
		Main.SaveDataStats.IncreaseStat(cSaveDataComponent_Stats.eStats.GAMES_COMPLETED, Main.GameConfig.m_nCompletedRunsBeforeInitialChallenges);
		for (int i = 0; i < nChallengesComplete; i++)
		{
			Main.SaveDataPlayer.AddChallengesComplete();
		}
		if (nChallenge >= 0)
		{
			// The given challenge replaces the current list with a single entry; the target is in
			// the first component of m_nChallengeQuantity, and a completed entry also has its
			// progress at that target.
			Main.SaveDataPlayer.SetChallenges(new[]
			{
				new cChallengeManager.sCurrentChallenge
				{
					m_nChallengeIndex = nChallenge, m_eChallengeType = Main.GameConfig.m_Challenges[nChallenge].m_ChallengeType,
					m_nChallengeQuantity = new Point2(nQuantity, 0), m_nChallengeProgress = bComplete ? nQuantity : 0, m_bChallengeComplete = bComplete
				}
			});
		}
		CompleteFTUEAndReboot();
	}

	private static float Progress()
	{
		return Main.ChallengeScreen.m_ProgressBar.value;
	}

	private static string ChallengeText()
	{
		// Returns null when no visible text has the prefix, which the tests take to mean that no
		// challenge is shown.
		return cHost.GetVisibleTexts().Find(s => s.StartsWith("ChallengeText: "));
	}

	[Fact]
	public void Title_ShowsAChallengeWithItsProgress_OnceTheFirstRunsAreDone()
	{
		Boot();
		Run("click AcceptButton");
		// One run short of the threshold, the challenge page is active but holds no challenge
		// text.
		Main.SaveDataStats.IncreaseStat(cSaveDataComponent_Stats.eStats.GAMES_COMPLETED, Main.GameConfig.m_nCompletedRunsBeforeInitialChallenges - 1);
		CompleteFTUEAndReboot();
		Assert.Contains("CHALLENGE_SCREEN", cHost.GetActivePages());
		Assert.Null(ChallengeText());

		// The extra run is saved before Boot so that the restart reads a count that reaches the
		// threshold.
		Main.SaveDataStats.IncreaseStat(cSaveDataComponent_Stats.eStats.GAMES_COMPLETED, 1);
		Main.SaveDataManager.SaveGame();
		Boot();
		Assert.Equal("ChallengeText: Stack 5m high", ChallengeText());
		Assert.True(Main.ChallengeScreen.m_ProgressBar.gameObject.activeInHierarchy);
		Assert.Equal(0.0f, Progress());
		Assert.DoesNotContain("SkipChallengeButtonText: Skip", cHost.GetVisibleTexts());
	}

	[Fact]
	public void Play_MovesTheProgress_AndCompletingTheChallengeShowsTheChallengePage()
	{
		BootWithChallenges(0, -1, 0, false);
		Run("tap");
		Run("wait 2");
		Run("tap");
		Run("wait 4");
		// After two drops, the first challenge has partial progress but is not yet complete, so
		// its page stays closed.
		Assert.InRange(Main.ChallengeManager.GetCurrentChallengeProgress(0), 0.5, 2.5);
		Assert.DoesNotContain("CHALLENGE_SCREEN", cHost.GetActivePages());

		// the challenge page shows for about two seconds, so each drop is watched as it lands
		for (int i = 0; i < 12 && !cHost.GetActivePages().Contains("CHALLENGE_SCREEN"); i++)
		{
			// At most twelve drops are made; RunUntil gives each drop up to four seconds, and the
			// loop stops at the first drop after which the page appears.
			Run("tap");
			Engine.RunUntil(() => cHost.GetActivePages().Contains("CHALLENGE_SCREEN"), 4.0f);
		}
		Assert.Equal(new[] { "CHALLENGE_SCREEN", "HUD_SCREEN" }, cHost.GetActivePages());
		Assert.Equal("ChallengeText: Stack 5m high", ChallengeText());
		Assert.Equal(1.0f, Progress());
		Run("wait 3");
		Assert.Equal(new[] { "HUD_SCREEN" }, cHost.GetActivePages());
	}

	[Fact]
	public void CollectingThePrize_FillsTheXPBar_AndIsSaved()
	{
		BootWithChallenges(0, 0, 5, true);
		Run("tap");
		Run("wait 2");
		PlayRunToResults(1);
		Run("click ContinueButton");
		Run("wait 3");
		int nXP = Main.SaveDataPlayer.GetXP();
		int nLevelXP = Main.GameConfig.GetLevelXP(1);
		// The prize is the level-1 XP scaled by the configured multiplier and truncated to a whole
		// number; for example, 100 XP with a multiplier of 0.5 gives 50.
		int nPrize = (int)(nLevelXP * Main.GameConfig.m_fChallengeXpReward_LevelXPMultiplier);
		// The top bar shows XP as a fraction of the level-1 amount and is compared to three
		// decimal places.
		Assert.Equal((float)nXP / nLevelXP, Main.m_TopBarXpBar.m_FillImage.fillAmount, 3);
		Assert.Contains("CollectButtonText: Collect", cHost.GetVisibleTexts());

		Run("click CollectButton");
		Assert.Equal(nXP + nPrize, Main.SaveDataPlayer.GetXP());
		Assert.DoesNotContain("CollectButtonText: Collect", cHost.GetVisibleTexts());
		// With no challenges finished before, the next challenge appears as soon as the prize is
		// collected; the refresh test, which starts with three finished, gets no challenge at this
		// point.
		Assert.Equal("ChallengeText: Stack 5 cats", ChallengeText());
		Run("wait 3");
		// The bar fills over the following seconds, so it is read only after the wait.
		Assert.Equal((float)(nXP + nPrize) / nLevelXP, Main.m_TopBarXpBar.m_FillImage.fillAmount, 3);

		// Nothing is saved explicitly after the collect, yet the restart still shows the new XP,
		// the count and the next challenge.
		Boot();
		Assert.Equal(nXP + nPrize, Main.SaveDataPlayer.GetXP());
		Assert.Equal(1, Main.SaveDataPlayer.GetTotalChallengesComplete());
		Assert.Equal("ChallengeText: Stack 5 cats", ChallengeText());
	}

	[Fact]
	public void NewChallenges_ComeOnceTheRefreshTimeHasPassed_OrAtOnceThroughTheSkipVideo()
	{
		BootWithChallenges(3, 0, 5, true);
		// Zero refresh minutes make the timer read 00:00:00, so the next Boot already offers new
		// challenges.
		Main.GameConfig.m_nChallengeRefreshMinutes = 0;
		Run("click CollectButton");
		Assert.Null(ChallengeText());
		Assert.Contains("ChallengesRefreshingTimer: New challenges in 00:00:00", cHost.GetVisibleTexts());
		Assert.Contains("RefreshChallengesButtonText: NEW CHALLENGE", cHost.GetVisibleTexts());

		Boot();
		Assert.NotNull(ChallengeText());
		int nChallenge = Main.ChallengeManager.m_CurrentChallenges[0].m_nChallengeIndex;
		// The skip plays a video, given three seconds, and must replace the challenge with one
		// that has a different index.
		Run("click SkipChallengeButton");
		Run("wait 3");
		Assert.NotNull(ChallengeText());
		Assert.NotEqual(nChallenge, Main.ChallengeManager.m_CurrentChallenges[0].m_nChallengeIndex);
	}

	[Fact]
	public void ChallengeProgress_SurvivesARestart()
	{
		BootWithChallenges(0, 1, 20, false);
		Assert.Equal("ChallengeText: Stack 20m in total", ChallengeText());
		Run("tap");
		Run("wait 2");
		PlayRunToResults(2);
		Run("click ContinueButton");
		Run("wait 3");
		float fProgress = Progress();
		Assert.True(fProgress > 0.0f);
		// Quitting the engine before Boot checks that progress is kept over a full shutdown.
		Engine.Quit();

		Boot();
		Assert.Equal("ChallengeText: Stack 20m in total", ChallengeText());
		// The values are compared exactly, so the stored progress must come back without any
		// rounding.
		Assert.Equal(fProgress, Progress());
	}
}
