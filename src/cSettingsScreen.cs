/*
 * Drives the settings page: it shows or hides the "disabled" overlays and optional rows to match
 * the saved player settings and what the device supports, and it holds graphics quality changes
 * until they are applied. A quality slider change only updates a pending value, and
 * TryApplyQualityChanges passes it to the quality manager if it differs from the last applied
 * value. Refresh runs on every enable and reads the current quality again, so any pending slider
 * value that was not applied is dropped. Each UI reference is null-checked, so unassigned holders
 * are skipped.
 */
using UnityEngine;
using UnityEngine.UI;

public class cSettingsScreen : MonoBehaviour,
    IAwake
{
    public GameObject m_GooglePlayButton;

    [Space]
    public GameObject m_MusicDisabledHolder;

    public GameObject m_SoundDisabledHolder;
    public GameObject m_HapticHolder;
    public GameObject m_HapticDisabledHolder;
    public GameObject m_BatteryDisabledHolder;

    public GameObject m_ForceTouchHolder;
    public GameObject m_ForceTouchDisabledHolder;

    public Slider m_QualitySlider;

    /// <summary>
    /// Quality level last read from or sent to the quality manager; -1 until OnAwake reads the real
    /// level.
    /// </summary>
    private int m_iSliderValueOriginal = -1;
    /// <summary>
    /// Quality level picked on the slider but not yet applied; equal to the original value when
    /// there is nothing to apply.
    /// </summary>
    private int m_iSliderValueAltered = -1;

    /// <summary>
    /// Registers this screen globally and sets the slider to the current quality, so the slider
    /// starts in step with the manager.
    /// </summary>
    public void OnAwake()
    {
        Main.SettingsScreen = this;

        int currentQuality = (int)Main.QualityManager.GetQualityLevel();
        m_QualitySlider.value = currentQuality;

        m_iSliderValueAltered = currentQuality;
        m_iSliderValueOriginal = currentQuality;
    }

    private void OnEnable()
    {
        Main.CameraManager.SetCameraOffsetMode(true, false, false);
        Refresh();
    }

    public void OnQualitySliderChanged(Slider slider)
    {
        // The slider value is a float, so it is rounded to the nearest level: 1.6 becomes 2.
        int newValue = Mathf.RoundToInt(slider.value);

        if (newValue != m_iSliderValueAltered)
        {
            m_iSliderValueAltered = newValue;
        }
    }

    public void Refresh()
    {
        // Both values are set to the live quality level, which clears any pending change, but the
        // slider's own position is not moved here.
        m_iSliderValueOriginal = (int)Main.QualityManager.GetQualityLevel();
        m_iSliderValueAltered = m_iSliderValueOriginal;

        if (m_GooglePlayButton != null)
            m_GooglePlayButton.gameObject.SetActive(true);

        // Each "disabled" holder is an overlay shown when its feature is off, so it is active when
        // the setting is false.
        if (m_MusicDisabledHolder != null)
        {
            m_MusicDisabledHolder.SetActive(!Main.AudioManager.IsMusicEnabled());
        }

        if (m_SoundDisabledHolder != null)
        {
            m_SoundDisabledHolder.SetActive(!Main.AudioManager.IsAudioEnabled());
        }

        if (m_HapticHolder != null)
        {
            // The haptic row is shown only on devices where haptic feedback is supported.
            m_HapticHolder.SetActive(iOSHapticFeedback.Instance.IsSupported());
        }

        if (m_HapticDisabledHolder != null)
        {
            m_HapticDisabledHolder.SetActive(
                Main.SaveDataPlayer.GetPlayerSetting(
                    cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_HAPTIC_DISABLED));
        }

        if (m_BatteryDisabledHolder != null)
        {
            m_BatteryDisabledHolder.SetActive(
                Main.SaveDataPlayer.GetPlayerSetting(
                    cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_BATTERYSAVER_DISABLED));
        }

        if (m_ForceTouchHolder != null)
        {
            // The force-touch row is shown only when the input manager reports pressure support.
            m_ForceTouchHolder.SetActive(
                Main.InputManager.GetPressureSupported());
        }

        // Unlike the holders above, this holder is shown when the force-touch setting is not
        // enabled, because the saved flag is stored as "enabled".
        if (m_ForceTouchDisabledHolder)
        {
            m_ForceTouchDisabledHolder.SetActive(
                !Main.SaveDataPlayer.GetPlayerSetting(
                    cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_FORCETOUCH_ENABLED));
        }
    }

    /// <summary>
    /// Does nothing unless the slider differs from the applied level. The original value is updated
    /// first, so calling this again before the slider moves makes no second call to the manager.
    /// </summary>
    public void TryApplyQualityChanges()
    {
        if (m_iSliderValueOriginal != m_iSliderValueAltered)
        {
            m_iSliderValueOriginal = m_iSliderValueAltered;

            // The int level is cast straight to the quality enum, so slider steps must match the
            // enum's numbers.
            Main.QualityManager.SetQualityLevel((cQualityManager.eQuality)m_iSliderValueAltered);
        }
    }
}
