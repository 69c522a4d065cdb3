/*
 * A debug-menu action that marks every generated, unfinished slot complete and adds exactly one to
 * the completed-challenge count, however many slots changed. It refreshes the challenge screen but
 * does not save.
 */
using GameEnums;
using I2.Loc;
using UnityEngine;

public partial class cChallengeManager : MonoBehaviour
{
    [DebugMenuMethod("Challenges", "Complete All", eDebugMenuType.ACTION)]
    private void CompleteAllChallenges()
    {
        for (int i = 0; i < m_nCurrentChallengeCount; i++)
        {
            if (m_CurrentChallenges[i].m_nChallengeIndex != -1 && !m_CurrentChallenges[i].m_bChallengeComplete)
            {
                m_CurrentChallenges[i].m_bChallengeComplete = true;
            }
        }

        Main.SaveDataPlayer.AddChallengesComplete();
        Main.ChallengeScreen.RefreshChallengeUI();
    }
}
