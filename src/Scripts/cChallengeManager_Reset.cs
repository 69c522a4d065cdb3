/*
 * Clears per-run challenge progress at the end of a run and saves. Per-run types are zeroed, the
 * shape flags are cleared, and the HEIGHT_IN_ROW streak is kept only if the run's final height
 * reached the target. Cumulative totals are left untouched. fStackHeight is the final stack
 * height, and the default of -1 skips the streak check.
 */
using UnityEngine;
using GameEnums;

public partial class cChallengeManager : MonoBehaviour
{
    public void ResetChallengeManager(float fStackHeight = -1)
    {
        if (Main.ChallengeManager.HasChallenges() == false)
            return;

		for (int i = 0; i < m_nCurrentChallengeCount; i++)
		{
			// Completed slots keep their progress.
			if (m_CurrentChallenges[i].m_bChallengeComplete == true)
				continue;
			eChallengeTypes currentChallenge = m_CurrentChallenges[i].m_eChallengeType;
            switch (currentChallenge)
            { 
				case eChallengeTypes.HEIGHT:
				case eChallengeTypes.STACK_CATS:
                case eChallengeTypes.STACK_CATS_UNDER_HEIGHT:
                case eChallengeTypes.HEIGHT_USING_MAX_STACK_COUNT:
                case eChallengeTypes.HEIGHT_WITHIN_SECONDS:
                case eChallengeTypes.HEIGHT_USING_NON_ROTATED_CATS:
                case eChallengeTypes.CHECKPOINTS_REACHED:
                    m_CurrentChallenges[i].m_nChallengeProgress = 0;
                    break;
                // The per-run flag is always cleared. For example, with x 30, a run ending at 25
                // zeroes the streak and one ending at 35 keeps it.
                case eChallengeTypes.HEIGHT_IN_ROW:
                    m_bHeightInRowAcheivedThisRun = false;
                    if (fStackHeight == -1)
                        break;

                    if (fStackHeight < m_CurrentChallenges[i].m_nChallengeQuantity.x)
                        m_CurrentChallenges[i].m_nChallengeProgress = 0;
                    break;
                case eChallengeTypes.STACK_DIFFERENT_CATS:
                    m_CurrentChallenges[i].m_nChallengeProgress = 0;
                    // The keys are copied into a list so the loop does not modify the dictionary
                    // while enumerating its own key collection.
                    foreach (var key in new System.Collections.Generic.List<eStackableType>(m_StackableChallengeFlagValues.Keys))
                    {
                        m_StackableChallengeFlagValues[key] = false;
                    }
                    break;

                // These totals accumulate across runs by design, as do HEIGHT_TOTAL and the
                // default case.
                case eChallengeTypes.STACK_MISC_TOTAL:
                case eChallengeTypes.LEVEL_UP_TOTAL:
                    //nothing needed;
                    break;
                case eChallengeTypes.UNLOCK_CATS_TOTAL:
                    //nothing needed;
                    break;
                default:
                    break;
            }
        }

        Main.SaveDataPlayer.SetChallenges(m_CurrentChallenges);
        Main.SaveDataManager.SaveGame();
	}
}
