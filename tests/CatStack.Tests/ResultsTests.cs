/*
 * Plays runs to the results page and checks the score, best score, XP, level and the level-up
 * gift, plus what survives Engine.Quit and a reboot. The XP tests first add five XP less than
 * level 1 needs, so one stacked cat pushes the player to level 2. The last test overwrites
 * player.dat to check that a damaged save falls back to defaults.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The end of a run: results, best score, XP and the level-up gift; progress kept over a restart.
public class ResultsTests : GameTestBase
{
	private static float XPFill(cXpBar bar)
	{
		// The fill amount is the bar's fraction from 0 to 1.
		return bar.m_FillImage.fillAmount;
	}

	[Fact]
	public void Results_ShowTheScoreAndTheNewBest_ContinueLeadsToTheTitle_AndALowerScoreShowsTheBest()
	{
		StartRun(true);
		PlayRunToResults(2);
		float fBest = Main.CatStackManager.GetScore();
		Assert.True(fBest > 0.0f);
		Assert.Contains("NewHighscoreText: New Highscore!", cHost.GetVisibleTexts());
		// The height uses width 3 and one decimal, so 4.25 shows as "4.3m" (rounding away from
		// zero) and 12 shows as "12.0m".
		Assert.Contains(string.Format("HeightText: {0,3:F1}m", fBest), cHost.GetVisibleTexts());
		Assert.Equal(fBest, Main.SaveDataPlayer.GetHighScore());

		Run("click ContinueButton");
		Run("wait 3");
		Assert.Equal(cCatStackManager.eState.NONE, Main.CatStackManager.GetState());
		Assert.Equal(cGameManager.eState.TITLE_SCREEN, Main.GameManager.m_State);
		// The title shows the best score in G7 format, so 12.5 shows as "12.5m" and 12 shows as
		// "12m".
		Assert.Contains("HighscoreText: " + fBest.ToString("G7") + "m", cHost.GetVisibleTexts());

		Run("tap");
		Run("wait 2");
		// A run with zero cats scores below the best, so no new-highscore text shows and the saved
		// best is unchanged.
		PlayRunToResults(0);
		Assert.DoesNotContain("NewHighscoreText: New Highscore!", cHost.GetVisibleTexts());
		Assert.Contains("HighscoreText: " + fBest.ToString("G7") + "m", cHost.GetVisibleTexts());
		Assert.Equal(fBest, Main.SaveDataPlayer.GetHighScore());
	}

	[Fact]
	public void XP_FillsTheBar_ALevelUpOffersTheGift_AndItUnlocksACatThatStaysUnlocked()
	{
		Boot();
		Run("click AcceptButton");
		// If level 1 needs 100 XP, this adds 95. A run earning 25 then reaches level 2 with 20 XP
		// carried over, matching the check below.
		Main.SaveDataPlayer.AddXP(Main.GameConfig.GetLevelXP(1) - 5);
		CompleteFTUEAndReboot();
		int nLockedCats = Main.ThemeManager.GetLockedCatCount();
		Run("tap");
		Run("wait 2");
		PlayRunToResults(1);

		Assert.Equal(2, Main.SaveDataPlayer.GetPlayerLevel());
		Assert.Equal(Main.CatStackManager.GetXPEarnedThisRun() - 5, Main.SaveDataPlayer.GetXP());
		Assert.Contains("XPBarLevelText: 2", cHost.GetVisibleTexts());
		// The bar shows the carried XP over level 2's requirement: 20 of 200 gives 0.1, compared
		// to two decimals.
		Assert.Equal((float)Main.SaveDataPlayer.GetXP() / Main.GameConfig.GetLevelXP(2), XPFill(Main.ResultsScreen.m_XPBar), 2);
		Assert.Contains("GiftButtonText: Tap to open", cHost.GetVisibleTexts());

		Run("click GiftButton");
		Run("wait 4");
		Assert.Contains("UNLOCK_SCREEN", cHost.GetActivePages());
		cCatTheme theme = Main.UnlockScreen.m_UnlockTheme;
		Assert.True(Main.ThemeManager.IsCatThememUnlocked(theme));
		// Opening the gift unlocks exactly one cat and uses up the gift.
		Assert.Equal(nLockedCats - 1, Main.ThemeManager.GetLockedCatCount());
		Assert.False(Main.SaveDataPlayer.IsXPGiftAvailable());

		Run("click UnlockContinueButton");
		Run("wait 3");
		Assert.Equal(cGameManager.eState.TITLE_SCREEN, Main.GameManager.m_State);
		Boot();
		// After the reboot the theme is looked up again by its hash, so the check reads the
		// reloaded save and not the old object.
		Assert.True(Main.ThemeManager.IsCatThememUnlocked(Main.ThemeManager.GetCatThemeFromID(theme.m_iHash)));
	}

	[Fact]
	public void LevelUp_OffersNoGift_WhenEveryCatIsUnlocked()
	{
		Boot();
		Run("click AcceptButton");
		// With every theme unlocked, the level-up has nothing to give, so only the continue button
		// shows.
		foreach (cCatTheme theme in Main.ThemeManager.m_CatThemes)
		{
			Main.ThemeManager.UnlockCatTheme(theme);
		}
		Main.SaveDataPlayer.AddXP(Main.GameConfig.GetLevelXP(1) - 5);
		CompleteFTUEAndReboot();
		Run("tap");
		Run("wait 2");
		PlayRunToResults(1);

		Assert.Equal(2, Main.SaveDataPlayer.GetPlayerLevel());
		Assert.DoesNotContain("GiftButtonText: Tap to open", cHost.GetVisibleTexts());
		Assert.Contains("ContinueButtonText: CONTINUE", cHost.GetVisibleTexts());
	}

	[Fact]
	public void Progress_SurvivesARestart_AndADamagedSaveStartsFromDefaults()
	{
		StartRun(true);
		PlayRunToResults(2);
		Run("click ContinueButton");
		Run("wait 3");
		float fBest = Main.SaveDataPlayer.GetHighScore();
		int nXP = Main.SaveDataPlayer.GetXP();
		// Quitting and booting again simulates a restart on the same data folder.
		Engine.Quit();

		Boot();
		Assert.Equal(fBest, Main.SaveDataPlayer.GetHighScore());
		Assert.Equal(nXP, Main.SaveDataPlayer.GetXP());
		Assert.Contains("HighscoreText: " + fBest.ToString("G7") + "m", cHost.GetVisibleTexts());
		// The player is still on level 1, so the top bar fills by the XP over level 1's
		// requirement.
		Assert.Equal((float)nXP / Main.GameConfig.GetLevelXP(1), XPFill(Main.m_TopBarXpBar), 2);
		Assert.Equal(1, Main.SaveDataStats.GetStatAsInt(cSaveDataComponent_Stats.eStats.GAMES_COMPLETED, cSaveDataComponent_Stats.eStatType.SAVE_STAT));
		Run("tap");
		Run("wait 2");
		Assert.Equal(new[] { "HUD_SCREEN" }, cHost.GetActivePages());
		Engine.Quit();

		// Single also asserts that exactly one player.dat exists anywhere under the data folder.
		File.WriteAllText(Directory.GetFiles(m_sDataPath, "player.dat", SearchOption.AllDirectories).Single(), "damaged");
		Boot();
		Assert.Equal(0.0f, Main.SaveDataPlayer.GetHighScore());
		Assert.Equal(1, Main.SaveDataPlayer.GetPlayerLevel());
		Assert.False(Main.SaveDataPlayer.FTUEComplete);
	}
}
