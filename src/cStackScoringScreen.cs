/*
 * Runs the score tally screen: each frame it shows the scoring line's progress as a localized
 * distance until the stacker reports that totaling is done. At that point it moves the stack
 * manager on to its screenshot delay and plays the score or highscore effect. The local state
 * machine makes the finishing step happen once, because the counting branch stops running after
 * the state changes. OnEnable resets the state and hides both effects, so each time the screen is
 * shown it starts counting from the beginning.
 */
using GameAnalyticsSDK;
using TMPro;
using UnityEngine;

public class cStackScoringScreen : MonoBehaviour,
    IAwake
{
    public TextMeshProUGUI m_HeightText;

    private eState m_eState;

    public enum eState
    {
        CountingHeight = 0,
        TakingScreenShot,
        FillingXPBar_Delay,
        Results,
        Noof
    }

    public GameObject m_ScorePFX;

    public GameObject m_HighscorePFX;

    public Animation m_ScoreTallyCompleteAnimation;
    private string m_textFormat;

    /// <summary>
    /// Builds the height label's format once from the localized distance text. The "{0}"
    /// placeholder is widened to "{0,3:F1}", which gives one decimal place in a field at least
    /// three characters wide, so 12.34 shows as "12.3".
    /// </summary>
    public void OnAwake()
    {
        Main.StackScoringScreen = this;

        this.m_textFormat = I2.Loc.ScriptLocalization.UI_General.Distance;
        this.m_textFormat = this.m_textFormat.Replace("{0}", "{0,3:F1}");
    }

    private void OnEnable()
    {
        SetState(eState.CountingHeight);

        m_ScorePFX.SetActive(false);
        m_HighscorePFX.SetActive(false);
    }

    private float m_fDelayTimer = 0f;

    private void Update()
    {
        switch (m_eState)
        {
            case eState.CountingHeight:
            {
                // While counting, the label follows the scoring line each frame, so the number
                // rises along with the line.
                SetHeight(Main.CatStacker.GetScoringLineProgress());

                if (Main.CatStacker.GetHasFinishedTotaling())
                {
                    // Changing to TakingScreenShot right away means this branch runs only on the
                    // frame when totaling finishes.
                    Main.CatStackManager.SetState(cCatStackManager.eState.TAKE_SCREENSHOT_DELAY);
                    SetState(eState.TakingScreenShot);

                    // Only a score strictly above the saved high score counts as new: a score
                    // equal to it plays the normal effect.
                    bool newHighscore = Main.CatStackManager.GetScore() >
                                        Main.SaveDataPlayer.GetHighScore();

                    m_ScorePFX.SetActive(!newHighscore);
                    m_HighscorePFX.SetActive(newHighscore);

                    m_ScoreTallyCompleteAnimation.Play();
                }
            }
                break;
            case eState.FillingXPBar_Delay:
            {
                // This timer only counts down while the state is FillingXPBar_Delay, and SetState
                // sets it to 1.5 seconds when that state is entered.
                m_fDelayTimer -= Time.deltaTime;
            }
                break;
        }
    }

    /// <summary>
    /// Stores the new state and runs its entry step. Only FillingXPBar_Delay has one, which resets
    /// its delay timer.
    /// </summary>
    public void SetState(eState newState)
    {
        m_eState = newState;

        switch (m_eState)
        {
            case eState.CountingHeight:
                break;
            case eState.TakingScreenShot:
                break;
            case eState.FillingXPBar_Delay:
                m_fDelayTimer = 1.5f;
                break;
        }
    }

    private void SetHeight(float fScore)
    {
        m_HeightText.SetText(string.Format(this.m_textFormat, fScore));
    }
}
