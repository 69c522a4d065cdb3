/*
 * Starts a level when the player taps open space on the title screen. Each frame, unless the UI is
 * changing pages or a start delay is still running, it reads the press-start position and the
 * current tap from the input manager. TappedToPlay rejects the tap if extra pages are open, if it
 * lands on a visible button of the listed pages, or if the press began near the top or bottom edge
 * of the screen. The button list is gathered on the first check and then reused.
 */
using UnityEngine;
using System.Collections.Generic;

public class cTapToPlay : MonoBehaviour
{
    public cPage.ePage[] m_Pages;

    /// <summary>
    /// Button rectangles gathered from the listed pages on the first tap check, and then reused.
    /// </summary>
    private System.Collections.Generic.List<RectTransform> m_Buttons;
    public float m_fInputDelayTime;
    private float m_fDelayTimer;

    private int m_nPageCount;

    /// <summary>
    /// Press position written by the input manager each frame; TappedToPlay uses it for the edge
    /// check.
    /// </summary>
    private Vector2 m_InputStart = new Vector2();

    private void OnEnable()
    {
        // Each enable restarts the input delay, so a tap carried over from the previous screen
        // does not count at once.
        this.m_fDelayTimer = m_fInputDelayTime;
        m_nPageCount = this.m_Pages.Length;
    }

    private void Update()
    {
        if (Main.UIManager.IsTransitioning())
        {
            return;
        }

        if (this.InputTriggered())
        {
            for (int i = 0; i < m_nPageCount; ++i)
            {
                // A level starts for each listed entry that is the generic title screen; other
                // listed pages only take part in the tap checks.
                if (m_Pages[i] == cPage.ePage.GENERIC_TITLE_SCREEN)
                {
                    Main.GameManager.StartState(cGameManager.eState.LEVEL_STARTING);
                }
            }
        }
    }

    public bool TappedToPlay(Vector2 inputPos)
    {
        // The tap is rejected if more pages are active than are listed here, with one extra
        // allowed while the framerate overlay is shown. With 2 listed pages and the overlay
        // active, 4 active pages fail the check and 3 pass.
        int pageCount = Main.UIManager.GetActivePageCount();
        if (pageCount >
            m_nPageCount + (Main.UIManager.IsPageActive(cPage.ePage.FRAMERATE_OVERLAY_SCREEN)
                ? 1
                : 0))
        {
            return false;
        }

        if (m_Buttons == null)
        {
            m_Buttons = new List<RectTransform>();

            bool bNoButtonsFound = true;
            for (int i = 0; i < m_nPageCount; ++i)
            {
                cPage activePage = Main.UIManager.TryGetPage(m_Pages[i]);
                if (activePage)
                {
                    activePage.GetButtonsRectTransforms(ref m_Buttons);

                    if (m_Buttons.Count > 0)
                    {
                        bNoButtonsFound = false;
                    }
                }
                else
                {
                    Debug.LogError("Page not found -> " + m_Pages[i], gameObject);
                }
            }

            // If no listed page has a button, the tap is accepted straight away, before the edge
            // check.
            if (bNoButtonsFound)
            {
                return true;
            }
        }

        int buttonCount = m_Buttons.Count;
        for (int i = 0; i < buttonCount; i++)
        {
            // Buttons that were destroyed or are inactive are skipped, so hidden buttons do not
            // block taps.
            if (m_Buttons[i] == null)
            {
                continue;
            }

            if (!m_Buttons[i].gameObject.activeInHierarchy)
            {
                continue;
            }

            if (RectTransformUtility.RectangleContainsScreenPoint(m_Buttons[i], inputPos,
                Main.UIManager.m_UICamera))
            {
                return false;
            }
        }

        // The margin is one sixteenth of the screen height. On a 1920-pixel screen it is 120, so
        // presses that start below y 120 or at y 1800 or above are rejected.
        int margin = Screen.height / 16;
        if (m_InputStart.y < margin ||
            (Screen.height - m_InputStart.y) <= margin)
        {
            return false;
        }

        iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.SelectionChange);
        return true;
    }

    private bool InputTriggered()
    {
        if (this.m_fDelayTimer > 0)
        {
            // Unscaled time is used, so a time scale of zero does not stop the countdown. When the
            // timer runs out in this frame, input is checked in the same frame.
            this.m_fDelayTimer -= Time.unscaledDeltaTime;

            if (this.m_fDelayTimer > 0)
            {
                return false;
            }
        }

        Vector2 tapPoint = new Vector2();
        // This call only records the press-start position for the edge check; its return value is
        // not used.
        Main.InputManager.IsPressed(ref this.m_InputStart, true);

        return Main.InputManager.IsPressed(ref tapPoint, false) && TappedToPlay(tapPoint);
    }
}
