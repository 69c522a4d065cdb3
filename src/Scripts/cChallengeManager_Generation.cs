/*
 * Builds and queries the current challenge set. GenerateNewChallenges picks a tier from the high
 * score and fills the shuffle bag with configured indexes that are not on the saved cooldown list.
 * It fills each slot from the FTUE list first and from the bag after that, rolls quantities, then
 * pushes the chosen indexes onto the cooldown list and saves. The accessors index slots directly
 * for the UI and gameplay. An index of -1 marks an empty slot left by WipeChallenges, and most
 * accessors that look up the configuration need a filled slot.
 */
using GameEnums;
using I2.Loc;
using Sirenix.OdinInspector;
using Scripts.Cat;
using UnityEngine;



public partial class cChallengeManager : MonoBehaviour
{
    public void RefreshChallenges()
    {
        GenerateNewChallenges();
        Main.SaveDataManager.SaveGame();
    }

    /// <summary>
    /// CompleteAllChallenges raises the completion count by one before generation. That shifts
    /// which FTUE entries are chosen, if any remain.
    /// </summary>
    [DebugMenuMethod("Challenges", "Generate New Challenges", eDebugMenuType.ACTION)]
    private void CompleteCurrentChallengeAndGenerateNewChallenge()
    {
        CompleteAllChallenges();
        GenerateNewChallenges();
    }

    private void GenerateNewChallenges()
    {
        // A tier beyond a challenge's defined tiers is caught in GetQuantity, which logs and
        // returns (999, 999).
        int tier = m_Config.GetChallengeTierFromHighscore(Main.SaveDataPlayer.GetHighScore());

        int challengeIndex = -1;
        int[] cooldownIndexes = Main.SaveDataPlayer.CooldownChallengeIndexes;

        m_AvailableChallengeIndexes.Clear();
        bool isOffCooldown = true;
        for (int i = 0; i < m_nTotalChallengeCount; i++)
        {
            isOffCooldown = true;
            // The cooldown array is terminated by -1, so scanning stops at the first -1. For
            // example, [4, 7, -1, ...] keeps challenges 4 and 7 out of the bag.
            for (int j = 0; j < cooldownIndexes.Length; j++)
            {
                if (cooldownIndexes[j] == -1)
                    break;

                if (i == cooldownIndexes[j])
                {
                    isOffCooldown = false;
                    break;
                }
            }

            if (isOffCooldown == true)
                m_AvailableChallengeIndexes.Add(i);
        }

        //Generate challenge
        for (int i = 0; i < m_nCurrentChallengeCount; i++)
        {
            bool isFTUEGeneration = false;
            // The FTUE list is indexed by the lifetime completed count plus the slot number. For
            // example, with 1 completed, 3 FTUE entries and 2 slots, slot 0 gets entry 1 and slot
            // 1 gets entry 2. Once the list runs out, slots draw from the bag.
            if (Main.SaveDataPlayer.GetTotalChallengesComplete() + i < m_Config.m_nFTUEChallenges.Length)
            {
                challengeIndex = m_Config.m_nFTUEChallenges[Main.SaveDataPlayer.GetTotalChallengesComplete() + i];
                isFTUEGeneration = true;
            }
            else
            {
                challengeIndex = m_AvailableChallengeIndexes.GetNext();
            }

            m_CurrentChallenges[i].m_nChallengeIndex = challengeIndex;
            m_CurrentChallenges[i].m_nChallengeQuantity = m_Config.m_Challenges[challengeIndex].GetQuantity(tier, isFTUEGeneration);
            m_CurrentChallenges[i].m_nChallengeProgress = 0;
            m_CurrentChallenges[i].m_bChallengeComplete = false;
            m_CurrentChallenges[i].m_eChallengeType = m_Config.m_Challenges[challengeIndex].m_ChallengeType;
            
        }


        // Each chosen index is inserted at the front of the cooldown list and the older entries
        // shift right. The shift stops at the first -1, and past m_nChallengeCooldownLength the
        // last entry drops out. For example, with length 3, pushing 7 onto [5, 2, 9] gives [7, 5,
        // 2], and pushing 7 onto [5, -1, -1] gives [7, 5, -1]. FTUE picks are pushed as well. The
        // saved array must have at least m_nChallengeCooldownLength elements.
        for (int c = 0; c < m_nCurrentChallengeCount; c++)
        {
            int pushedChallenge = m_CurrentChallenges[c].m_nChallengeIndex;
            for (int i = 0; i < Main.GameConfig.m_nChallengeCooldownLength; i++)
            {
                if (cooldownIndexes[i] == -1)
                {
                    cooldownIndexes[i] = pushedChallenge;
                    break;
                }

                int poppedChallenge = cooldownIndexes[i];
                cooldownIndexes[i] = pushedChallenge;
                pushedChallenge = poppedChallenge;
            }
        }


        
        Main.SaveDataPlayer.CooldownChallengeIndexes = cooldownIndexes;
        Main.SaveDataPlayer.SetChallenges(m_CurrentChallenges);

        Main.SaveDataManager.SaveGame();
        Main.ChallengeScreen.RefreshChallengeUI();
    }


    public string GetCurrentChallengeString(int index)
    {
        // The translated string is used as a format string with quantity x as {0} and y as {1}.
        // The slot must hold a generated challenge, because an index of -1 is out of range for
        // m_Challenges.
        LocalizationManager.TryGetTranslation(m_Config.m_Challenges[m_CurrentChallenges[index].m_nChallengeIndex].m_ChallengeString, out string tempString);
        tempString = string.Format(tempString, m_CurrentChallenges[index].m_nChallengeQuantity.x, m_CurrentChallenges[index].m_nChallengeQuantity.y);
        return tempString;
    }

    public bool GetCurrentChallengeComplete(int index)
    {
        return m_CurrentChallenges[index].m_bChallengeComplete;
    }

    public bool DisplayCurrentChallengeProgressBar(int index)
    {
        return (m_Config.m_Challenges[m_CurrentChallenges[index].m_nChallengeIndex].m_bShowProgressBar);
    }

    public double GetCurrentChallengeProgress(int index)
    {
        return m_CurrentChallenges[index].m_nChallengeProgress;
    }

    /// <summary>
    /// HEIGHT_IN_ROW measures its target in y (the number of runs) rather than x (the height).
    /// </summary>
    public int GetCurrentChallengeQuantity(int index)
    {
        eChallengeTypes currentChallenge = m_CurrentChallenges[index].m_eChallengeType;
        switch (currentChallenge)
        {
            case eChallengeTypes.HEIGHT_IN_ROW:
                return m_CurrentChallenges[index].m_nChallengeQuantity.y;
            default:
                return m_CurrentChallenges[index].m_nChallengeQuantity.x;
        }
    }

    
    /// <summary>
    /// An empty slot counts as not complete, so this returns false after a wipe.
    /// </summary>
    public bool AreAllChallengesComplete()
    {
        for (int i = 0; i < m_nCurrentChallengeCount; i++)
        {
            if (m_CurrentChallenges[i].m_nChallengeIndex == -1 || m_CurrentChallenges[i].m_bChallengeComplete == false)
                return false;
        }

        return true;
    }

    /// <summary>
    /// Unlike AreAllChallengesComplete, this counts empty slots as complete.
    /// </summary>
    public int ChallengesCompleteCount()
    {
        int count = 0;
        for (int i = 0; i < m_nCurrentChallengeCount; i++)
        {
            if (m_CurrentChallenges[i].m_nChallengeIndex == -1 || m_CurrentChallenges[i].m_bChallengeComplete == true)
                count++;
        }
        return count;
    }

    public bool HasChallenges()
    {
        // Only slot 0 is checked, because generation fills every slot at once and WipeChallenges
        // clears every slot.
        if (m_CurrentChallenges[0].m_nChallengeIndex != -1)
            return true;

        return false;
    }

    /// <summary>
    /// Returns the height to mark for an unfinished slot. For STACK_CATS_UNDER_HEIGHT this is the y
    /// ceiling; for the height-based types it is x. It returns -1 for completed or empty slots and
    /// for other types.
    /// </summary>
    public float GetChallengeHeightLine(int index)
    {
		var isNotComplete = !m_CurrentChallenges[index].m_bChallengeComplete;
		var hasChallengeIndex = m_CurrentChallenges[index].m_nChallengeIndex >= 0;
        if (isNotComplete && hasChallengeIndex)
        {
			eChallengeTypes currentChallenge = m_CurrentChallenges[index].m_eChallengeType;
            switch (currentChallenge)
            {
                case eChallengeTypes.STACK_CATS_UNDER_HEIGHT:
                    DebugExtensions.LogChallenges("Height = " + m_CurrentChallenges[index].m_nChallengeQuantity.y.ToString());
                    return m_CurrentChallenges[index].m_nChallengeQuantity.y;
                case eChallengeTypes.HEIGHT_USING_MAX_STACK_COUNT:
                case eChallengeTypes.HEIGHT_WITHIN_SECONDS:
                case eChallengeTypes.HEIGHT_USING_NON_ROTATED_CATS:
                case eChallengeTypes.HEIGHT:
                case eChallengeTypes.HEIGHT_IN_ROW:
                    DebugExtensions.LogChallenges("Height = " + m_CurrentChallenges[index].m_nChallengeQuantity.x.ToString());
				    return m_CurrentChallenges[index].m_nChallengeQuantity.x;

            }
        }
        return -1f;
    }

    /// <summary>
    /// Clears progress and completion and saves. It does not touch the cooldown list or refresh the
    /// UI.
    /// </summary>
    public void WipeChallenges()
    {
        for (int i = 0; i < m_nCurrentChallengeCount; i++)
        {
            m_CurrentChallenges[i].m_nChallengeIndex = -1;
            m_CurrentChallenges[i].m_nChallengeQuantity.x = 0;
            m_CurrentChallenges[i].m_nChallengeQuantity.y = 0;
            m_CurrentChallenges[i].m_nChallengeProgress = 0;
            m_CurrentChallenges[i].m_bChallengeComplete = false;
        }

        Main.SaveDataPlayer.SetChallenges(m_CurrentChallenges);

        Main.SaveDataManager.SaveGame();
    }

}
