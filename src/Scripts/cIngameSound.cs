/*
 * Keeps an AudioSource on the same GameObject in line with the audio manager's on/off setting.
 * Start registers the component with the manager, caches the source and applies the setting;
 * OnEnable reapplies it. Public methods let callers pause, enable or disable playback, or swap the
 * clip.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class cIngameSound : MonoBehaviour
{
    private AudioSource m_AudioSource;
    private cAudioManager m_AudioManager;

    public bool m_bAutoPlay = true;

    private void Start()
    {
        m_AudioManager = Main.AudioManager;

        m_AudioManager.RegisterInGameSound(this);

        m_AudioSource = gameObject.GetComponent<AudioSource>();
        ToggleSound();
    }

    private void OnEnable()
    {
        // On the first enable this runs before Start while the source is still null, so
        // ToggleSound skips it.
        ToggleSound();
    }

    private void ToggleSound()
    {
        if (m_AudioSource && m_AudioSource.isActiveAndEnabled)
        {
            if (m_AudioManager.IsAudioEnabled())
            {
                // Playing sources are left alone, so re-enabling doesn't restart the clip.
                if (!m_AudioSource.isPlaying && m_bAutoPlay)
                {
                    m_AudioSource.Play();
                }
            }
            else
            {
                m_AudioSource.Stop();
            }
        }
    }

    public void SetSoundPaused(bool bPaused)
    {
        if (m_AudioSource)
        {
            if (bPaused)
            {
                m_AudioSource.Pause();
            }
            else
            {
                m_AudioSource.UnPause();
            }
        }
    }

    public void SetSoundEnabled(bool bEnabled)
    {
        if (m_AudioSource && m_AudioSource.isActiveAndEnabled)
        {
            if (bEnabled)
            {
                // Unlike ToggleSound, this calls Play even on a playing source, restarting it.
                if (m_bAutoPlay)
                {
                    m_AudioSource.Play();
                }
            }
            else
            {
                m_AudioSource.Stop();
            }
        }
    } 

    public void UpdateAudioClip(AudioClip clip)
    {
        if (m_AudioSource != null)
        {
            // No Play call follows, so the new clip sounds only once playback is next started.
            m_AudioSource.clip = clip;
        }
    }
}
