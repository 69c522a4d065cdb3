/*
 * Turns gameplay events into challenge progress. UpdateChallengeProgress receives an event type
 * and a float payload whose meaning depends on the event: a shape type, a height or an amount. It
 * walks the unfinished slots and updates those whose type listens to that event, and some events
 * feed several challenge types. Newly completed slots are flagged, counted in stats and analytics,
 * and queued for the challenge screen. Saving happens only when something changed.
 * GetHasFailedChallengeThisRun and GetTimeRemainingForChallenge read the live run state for the
 * limits that can be broken during a run.
 */
using GameEnums;
using Scripts.Cat;
using UnityEngine;

public partial class cChallengeManager : MonoBehaviour
{

    public void UpdateChallengeProgress(eChallengeTypes challenge, float nInfo)
    {
        if (HasChallenges() == false)
            return;

        bool bPendingSave = false;
        for (int i = 0; i < m_nCurrentChallengeCount; i++)
        {
            // A completed slot is never updated again until it is regenerated or wiped.
            if (m_CurrentChallenges[i].m_bChallengeComplete == true)
                continue;

            bool bComplete = false;
            eChallengeTypes currentChallenge = m_CurrentChallenges[i].m_eChallengeType;

            // The outer switch selects the event, and the inner checks select which slot types
            // consume it. A slot whose type does not listen to the event is left unchanged.
            switch (challenge)
            {
                // Here nInfo carries a stackable type cast from float. A shape that is not in the
                // dictionary skips to the next slot via continue.
                case eChallengeTypes.STACK_DIFFERENT_CATS:
                    if (currentChallenge == eChallengeTypes.STACK_DIFFERENT_CATS)
                    {
                        //Check if stackable type matches 
                        if (m_StackableChallengeFlagValues.ContainsKey((eStackableType) nInfo) == false)
                            continue;

                        // The flags are shared by all slots, and stacking the same shape again
                        // adds nothing.
                        m_StackableChallengeFlagValues[(eStackableType) nInfo] = true;

                        //Check number of different cats, then assign flag if requirement is met.
                        int nFlagCount = 0;
                        // Counts the flags by walking the integer range from SHAPE_01 to SHAPE_36.
                        // For example, stacking shapes 1, 3 and 3 gives a count of 2, which
                        // completes a target x of 2.
                        for (int x = (int) eStackableType.SHAPE_01; x <= (int) eStackableType.SHAPE_36; x++)
                        {
                            if (m_StackableChallengeFlagValues.ContainsKey((eStackableType) x) == false)
                                continue;

                            if (m_StackableChallengeFlagValues[(eStackableType) x] == true)
                                nFlagCount++;
                        }

                        if (nFlagCount >= m_CurrentChallenges[i].m_nChallengeQuantity.x)
                            bComplete = true;
                        
                        //Set challenge progress
                        m_CurrentChallenges[i].m_nChallengeProgress = nFlagCount;

                        bPendingSave = true;
                    }
                    break;
                case eChallengeTypes.HEIGHT:
                    // The same HEIGHT amount is added to HEIGHT and HEIGHT_TOTAL.
                    // ResetChallengeManager zeroes HEIGHT each run but leaves HEIGHT_TOTAL alone,
                    // so HEIGHT_TOTAL accumulates across runs.
                    if (currentChallenge == eChallengeTypes.HEIGHT ||
                        currentChallenge == eChallengeTypes.HEIGHT_TOTAL)
                    {
                        m_CurrentChallenges[i].m_nChallengeProgress += nInfo;

                        if (m_CurrentChallenges[i].m_nChallengeProgress >= m_CurrentChallenges[i].m_nChallengeQuantity.x)
                            bComplete = true;

                        bPendingSave = true;
                    }

                    break;
                // For STACK_CATS, each event adds 1. For the other types in this case, nInfo is
                // read as a height.
                case eChallengeTypes.STACK_CATS:
                    if (currentChallenge == eChallengeTypes.STACK_CATS)
                    {
                        m_CurrentChallenges[i].m_nChallengeProgress += 1;

                        if (m_CurrentChallenges[i].m_nChallengeProgress >= m_CurrentChallenges[i].m_nChallengeQuantity.x)
                            bComplete = true;

                        bPendingSave = true;
                    }
                    else if (currentChallenge == eChallengeTypes.STACK_CATS_UNDER_HEIGHT)
                    {
                        // For example, with a ceiling y of 10, a cat stacked at height 8 counts
                        // and one at 12 does not.
                        if (nInfo < m_CurrentChallenges[i].m_nChallengeQuantity.y)
                        {
                            m_CurrentChallenges[i].m_nChallengeProgress += 1;

                            if (m_CurrentChallenges[i].m_nChallengeProgress >= m_CurrentChallenges[i].m_nChallengeQuantity.x)
                                bComplete = true;

                            bPendingSave = true;
                        }
                    }
                    else if (currentChallenge == eChallengeTypes.HEIGHT_USING_MAX_STACK_COUNT)
                    {
                        // Progress is overwritten with the latest height, and completion also
                        // needs the active non-checkpoint stackables to be at most y. For example,
                        // with x 20 and y 15, height 21 with 14 stackables completes. With 16
                        // stackables, progress becomes 21 and this guard then blocks further
                        // updates until ResetChallengeManager zeroes it.
                        if (m_CurrentChallenges[i].m_nChallengeProgress < m_CurrentChallenges[i].m_nChallengeQuantity.x)
                        {
                                m_CurrentChallenges[i].m_nChallengeProgress = nInfo;
                            if (m_CurrentChallenges[i].m_nChallengeProgress >= m_CurrentChallenges[i].m_nChallengeQuantity.x && 
                                Main.CatStacker.GetActiveStackablesExcludingCheckpoints() <= m_CurrentChallenges[i].m_nChallengeQuantity.y)
                                bComplete = true;

                            bPendingSave = true;
                        }
                    }
                    else if (currentChallenge == eChallengeTypes.HEIGHT_WITHIN_SECONDS)
                    {
                        // Same pattern as above, but completion needs the run's play duration to
                        // be at most y seconds when the height reaches x.
                        if (m_CurrentChallenges[i].m_nChallengeProgress < m_CurrentChallenges[i].m_nChallengeQuantity.x)
                        {
                            m_CurrentChallenges[i].m_nChallengeProgress = nInfo;
                            if (m_CurrentChallenges[i].m_nChallengeProgress >= m_CurrentChallenges[i].m_nChallengeQuantity.x && 
                                Main.CatStackManager.GetPlayDuration() <= m_CurrentChallenges[i].m_nChallengeQuantity.y)
                                bComplete = true;

                            bPendingSave = true;
                        }
                    }
                    else if (currentChallenge == eChallengeTypes.HEIGHT_USING_NON_ROTATED_CATS)
                    {
                        // Same pattern as above, but completion needs no rotated stackable to be
                        // in the stack when the height reaches x.
                        if (m_CurrentChallenges[i].m_nChallengeProgress < m_CurrentChallenges[i].m_nChallengeQuantity.x)
                        {
                            m_CurrentChallenges[i].m_nChallengeProgress = nInfo;
                            if (m_CurrentChallenges[i].m_nChallengeProgress >= m_CurrentChallenges[i].m_nChallengeQuantity.x && 
                                Main.CatStacker.HasRotatedStackable() == false)
                                bComplete = true;

                            bPendingSave = true;
                        }
                    }
                    break;
                case eChallengeTypes.CHECKPOINTS_REACHED:
                    if (currentChallenge == eChallengeTypes.CHECKPOINTS_REACHED)
                    {
                        // Adds the payload. ResetChallengeManager zeroes this progress each run.
                        m_CurrentChallenges[i].m_nChallengeProgress += nInfo;
                        
                        if (m_CurrentChallenges[i].m_nChallengeProgress >= m_CurrentChallenges[i].m_nChallengeQuantity.x)
                            bComplete = true;

                        bPendingSave = true;
                    }
                    break;
                // STACK_MISC_TOTAL counts one per event and is not reset between runs. The same
                // event also feeds HEIGHT_USING_MAX_STACK_COUNT, with nInfo read as a height.
                case eChallengeTypes.STACK_MISC_TOTAL:
                    if (currentChallenge == eChallengeTypes.STACK_MISC_TOTAL)
                    {
                        m_CurrentChallenges[i].m_nChallengeProgress += 1;

                        if (m_CurrentChallenges[i].m_nChallengeProgress >= m_CurrentChallenges[i].m_nChallengeQuantity.x)
                            bComplete = true;

                        bPendingSave = true;
                    }
                    else if (currentChallenge == eChallengeTypes.HEIGHT_USING_MAX_STACK_COUNT)
                    {
                        if (m_CurrentChallenges[i].m_nChallengeProgress < m_CurrentChallenges[i].m_nChallengeQuantity.x)
                        {
                            m_CurrentChallenges[i].m_nChallengeProgress = nInfo;
                            if (m_CurrentChallenges[i].m_nChallengeProgress >= m_CurrentChallenges[i].m_nChallengeQuantity.x && 
                                Main.CatStacker.GetActiveStackablesExcludingCheckpoints() <= m_CurrentChallenges[i].m_nChallengeQuantity.y)
                                bComplete = true;

                            bPendingSave = true;
                        }
                    }
                    break;
                // These totals add the payload and are kept across runs.
                case eChallengeTypes.LEVEL_UP_TOTAL:
                    if (currentChallenge == eChallengeTypes.LEVEL_UP_TOTAL)
                    {
                        m_CurrentChallenges[i].m_nChallengeProgress += nInfo;
                        
                        if (m_CurrentChallenges[i].m_nChallengeProgress >= m_CurrentChallenges[i].m_nChallengeQuantity.x)
                            bComplete = true;

                        bPendingSave = true;
                    }
                    break;
                case eChallengeTypes.UNLOCK_CATS_TOTAL:
                    if (currentChallenge == eChallengeTypes.UNLOCK_CATS_TOTAL)
                    {
                        m_CurrentChallenges[i].m_nChallengeProgress += nInfo;

                        if (m_CurrentChallenges[i].m_nChallengeProgress >= m_CurrentChallenges[i].m_nChallengeQuantity.x)
                            bComplete = true;

                        bPendingSave = true;
                    }
                    break;
                // x is the height and y is the number of runs. Reaching x counts once per run
                // because of the shared flag. For example, with x 30 and y 3, reaching 30 in three
                // runs completes it, unless a run ends below 30 and ResetChallengeManager zeroes
                // the streak.
                case eChallengeTypes.HEIGHT_IN_ROW:
                    if (currentChallenge == eChallengeTypes.HEIGHT_IN_ROW)
                    {
                        if (m_bHeightInRowAcheivedThisRun == false &&
                            nInfo >= m_CurrentChallenges[i].m_nChallengeQuantity.x)
                        {
                            m_CurrentChallenges[i].m_nChallengeProgress += 1;
                            m_bHeightInRowAcheivedThisRun = true;
                            if (m_CurrentChallenges[i].m_nChallengeProgress >= m_CurrentChallenges[i].m_nChallengeQuantity.y)
                                bComplete = true;

                            bPendingSave = true;
                        }
                    }
                    break;
                default:
                    break;
            }

            // Marks the slot complete and queues its index for the popup.
            if (bComplete == true)
            {
                m_CurrentChallenges[i].m_bChallengeComplete = true;
                m_CompleteChallengePopupIndexes.Enqueue(i);

                // Analytics
                Main.AnalyticsManager.NewDesignEvent("Challenges:Complete", null);
                Main.SaveDataStats.IncreaseStat(cSaveDataComponent_Stats.eStats.CHALLENGES_COMPLETED, 1);
            }
        }

        // One entry is removed per call while the screen is shown. If two slots complete in the
        // same call, one entry remains, and the next call shows the screen again.
        if (m_CompleteChallengePopupIndexes.Count > 0)
        {
            Main.UIManager.ShowPage(cPage.ePage.CHALLENGE_SCREEN);
            Main.AudioManager.TryPlaySound(cAudioManager.eSound.CHALLENGE_COMPLETE, null,true);
            
            m_CompleteChallengePopupIndexes.Dequeue();
        }

        // Saves only when some slot changed, which avoids a save on every unrelated event.
        if (bPendingSave == true)
        {
            Main.SaveDataPlayer.SetChallenges(m_CurrentChallenges);
            Main.SaveDataManager.SaveGame();
        }
    }

    /// <summary>
    /// Returns true when the live run already breaks a slot's limit: time, stack count, height
    /// ceiling or rotation. Other types never fail here, and completion and empty slots are not
    /// checked.
    /// </summary>
    public bool GetHasFailedChallengeThisRun(int iIndex)
    {       
        switch (m_CurrentChallenges[iIndex].m_eChallengeType)
        {
            case eChallengeTypes.HEIGHT_WITHIN_SECONDS:
                if (Main.CatStackManager.GetPlayDuration() > m_CurrentChallenges[iIndex].m_nChallengeQuantity.y)
                    return true;
                break;
            case eChallengeTypes.HEIGHT_USING_MAX_STACK_COUNT:
                if (Main.CatStacker.GetActiveStackablesExcludingCheckpoints() > m_CurrentChallenges[iIndex].m_nChallengeQuantity.y)
                    return true;
                break;
            case eChallengeTypes.STACK_CATS_UNDER_HEIGHT:
                // The stack summit's height is compared against the ceiling y.
                if (Main.CatStacker.m_StackSummit.y > m_CurrentChallenges[iIndex].m_nChallengeQuantity.y)
                    return true;
                break;
            case eChallengeTypes.HEIGHT_USING_NON_ROTATED_CATS:
                if (Main.CatStacker.HasRotatedStackable())
                    return true;
                break;
        }

        return false;
    }
    
    /// <summary>
    /// Returns y minus the play duration for the first unfinished HEIGHT_WITHIN_SECONDS slot. For
    /// example, y 60 and 45 seconds played gives 15, and the result goes negative once time runs
    /// out. It returns -1 when no such slot exists.
    /// </summary>
    public float GetTimeRemainingForChallenge()
    {
        for (int i = 0; i < m_CurrentChallenges.Length; i++)
        {
            if (m_CurrentChallenges[i].m_bChallengeComplete == false && m_CurrentChallenges[i].m_nChallengeIndex >= 0)
            {
				eChallengeTypes currentChallenge = m_CurrentChallenges[i].m_eChallengeType;
                switch (currentChallenge)
                {
                    case eChallengeTypes.HEIGHT_WITHIN_SECONDS:
                        return m_CurrentChallenges[i].m_nChallengeQuantity.y - Main.CatStackManager.GetPlayDuration();
                    default:
                        break;
                }
            }
        }

        return -1;
    }
}
