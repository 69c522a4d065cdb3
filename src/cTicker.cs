/*
 * Animates a number label from its current value to a target. SetTarget starts a timer that Update
 * counts down from 1 to 0 at 1.5 per second, about two thirds of a second, easing the shown value
 * with SmoothStep. An optional sound plays for the length of the count and is stopped when it
 * ends. OnAwake must run before SetValue, since it fetches the text component.
 */
using UnityEngine;
using TMPro;

public class cTicker : MonoBehaviour,
    IAwake
{
    private TextMeshProUGUI m_Text;

    private int m_StartValue;
    private int m_CurrentValue;
    private int m_TargetValue;

    private float m_fTimer;

    public cAudioManager.eSound m_Audio = cAudioManager.eSound.NOT_SET;

    public void OnAwake()
    {
        m_Text = GetComponent<TextMeshProUGUI>();
    }

    private void Update()
    {
        if (m_fTimer > 0)
        {
            // The timer is clamped at zero, so the final frame reaches t = 1 exactly and Update
            // then stops working until the next SetTarget.
            m_fTimer = Mathf.Max(m_fTimer - (Time.deltaTime * 1.5f), 0);

            float t = 1 - (m_fTimer / 1f);
            // Example: counting from 0 to 100, t = 0.5 gives 50. The cast to int drops any
            // fraction, so 49.9 shows as 49.
            float val = Mathf.SmoothStep(m_StartValue, m_TargetValue, t);

            SetValue((int)val);

            // The sound is stopped only once, on the frame the count reaches its target.
            if (t >= 1)
            {
                if (m_Audio != cAudioManager.eSound.NOT_SET)
                {
                    Main.AudioManager.StopSound(m_Audio);
                }
            }
        }
    }

    public void SetTarget(int target)
    {
        // The count starts from the value shown now, so a new target set mid-count continues from
        // there. If the target equals that value, nothing animates and no sound plays.
        m_StartValue = m_CurrentValue;
        m_TargetValue = target;

        if (m_StartValue == m_TargetValue)
        {
            return;
        }

        m_fTimer = 1;

        if (m_Audio != cAudioManager.eSound.NOT_SET)
        {
            Main.AudioManager.TryPlaySound(m_Audio);
        }
    }

    /// <summary>
    /// Sets the shown value at once; a count that is running will overwrite it on the next Update.
    /// </summary>
    public void SetValue(int value)
    {
        m_CurrentValue = value;
        m_Text.SetText("{0}", m_CurrentValue);
    }
}
