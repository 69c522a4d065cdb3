/*
 * Handles collecting the reward for a finished challenge set. It empties the slots, awards XP as a
 * fraction of the current level's total XP, counts the completion, and then either rolls a new set
 * or starts the refresh timer. After that it saves and updates the UI. The level, XP and earned
 * amount from before the award are kept so that IncreaseChallengePrizeRewardBar can animate the XP
 * bar from the old values later.
 */
using UnityEngine;

public partial class cChallengeManager : MonoBehaviour
{

    public void GiveChallengePrizeButton()
    {
        Main.AudioManager.TryPlaySound(cAudioManager.eSound.SCORE_TO_XP);
        // Wiping first means that when no new set is generated below, the slots stay empty
        // (HasChallenges is false) until the refresh timer allows new ones.
        WipeChallenges();

        //Work out XP To Earn
        m_nChallengeComplete_OldLevel = Main.SaveDataPlayer.GetPlayerLevel();
        m_nChallengeComplete_OldXP = Main.SaveDataPlayer.GetXP();
        int nCurrentLevelTotalXP = Main.CatStackManager.m_Configuration.GetLevelXP(m_nChallengeComplete_OldLevel);
        // For example, a level needing 1000 XP with a multiplier of 0.25 earns 250. The int cast
        // truncates any fraction.
        m_nChallengeComplete_XPEarned = (int) (nCurrentLevelTotalXP * Main.GameConfig.m_fChallengeXpReward_LevelXPMultiplier);

        Main.SaveDataPlayer.AddXP(m_nChallengeComplete_XPEarned);
        Main.SaveDataPlayer.AddChallengesComplete();

        // With a threshold of 3, the first two collections each roll a new set. The third resets
        // the counter and starts the refresh timer instead.
        if (Main.SaveDataPlayer.GetChallengesComplete() < Main.GameConfig.m_nChallengeCountBeforeRefreshRequired)
        {
            RefreshChallenges();
        }
        else
        {
            Main.SaveDataPlayer.ResetChallengesComplete();
            Main.SaveDataPlayer.RefreshChallengeRefreshTime();
        }

        Main.SaveDataManager.SaveGame();
        Main.ChallengeScreen.RefreshChallengeUI();
        
        iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.Success);

        Main.PickupManager.SpawnUIPickup(cPickupManager.ePickupType.XP, 
                                         cPickupManager.ePickupDestination.XP_BAR_TITLE, 
                                         cPickupManager.ePickupSource.COLLECT_BUTTON, 
                                         1, 0);
        
        // A level change caused by the XP just added disables the title screen buttons.
        if (m_nChallengeComplete_OldLevel != Main.SaveDataPlayer.GetPlayerLevel())
        {
            Main.UIManager.TryGetPage(cPage.ePage.TITLE_SCREEN).SetButtonsInteractable(false);
        }
    }

    /// <summary>
    /// Must follow GiveChallengePrizeButton; otherwise the bar is started with the -1 values.
    /// nAmount does not affect the result.
    /// </summary>
    public void IncreaseChallengePrizeRewardBar(int nAmount)
    {
        Main.m_TopBarXpBar.StartFill(m_nChallengeComplete_OldLevel, m_nChallengeComplete_OldXP, m_nChallengeComplete_XPEarned);
        m_nChallengeComplete_OldLevel = -1;
        m_nChallengeComplete_OldXP = -1;
        m_nChallengeComplete_XPEarned = -1;
    }
}
