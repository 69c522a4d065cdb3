/*
 * Animation callback that hides the challenge page when invoked.
 */
using UnityEngine;

public class cChallengeHolderAnimationCallbacks : MonoBehaviour
{
    public void ChallengeCompleteAnimationComplete()
    {
        Main.UIManager.HidePage(cPage.ePage.CHALLENGE_SCREEN);
    }
}
