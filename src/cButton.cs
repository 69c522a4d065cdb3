/*
 * Hooks the Button's click to OnButtonPressed, which plays the press sound and then acts on
 * m_Button: pause, resume and quit change the cat stack state only from the matching state, share
 * sends a screenshot, continue leaves the results, and the setting buttons flip saved player
 * settings and apply them. After any setting button the settings screen, when present, is
 * refreshed.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

// A generic UI button: a press plays the press sound and does the job of its eButton
[RequireComponent(typeof(Button))]
public class cButton : MonoBehaviour
{
	public enum eButton
	{
		NONE,
		PAUSE,
		RESUME,
		QUIT,
		GAME_RESULT_SHARE,
		PRIVACY_ACCEPT,
		MUSIC,
		SOUND,
		HAPTICS,
		FORCE_TOUCH,
		BATTERY_SAVER,
		RESULTS_CONTINUE
	}

	public eButton m_Button;

	private void Awake()
	{
		GetComponent<Button>().onClick.AddListener(OnButtonPressed);
	}

	public void OnButtonPressed()
	{
		Main.AudioManager.TryPlaySound(cAudioManager.eSound.BUTTON_PRESS);

		switch (m_Button)
		{
			case eButton.PAUSE:
				if (Main.CatStackManager.IsPlaying())
				{
					Main.CatStackManager.SetState(cCatStackManager.eState.PAUSED);
				}
				break;
			case eButton.RESUME:
				if (Main.CatStackManager.GetState() == cCatStackManager.eState.PAUSED)
				{
					Main.CatStackManager.SetState(cCatStackManager.eState.RESUME);
				}
				break;
			case eButton.QUIT:
				// Like RESUME, only from pause, so a press during play does nothing.
				if (Main.CatStackManager.GetState() == cCatStackManager.eState.PAUSED)
				{
					Main.CatStackManager.SetState(cCatStackManager.eState.QUIT);
				}
				break;
			case eButton.GAME_RESULT_SHARE:
				{
					Texture2D screenshot = Main.RalsaTro.GetScreenshot();
					// Nothing is shared when no screenshot could be taken.
					if (screenshot != null)
					{
						Main.RalsaTro.ShowShareSheet(ScriptLocalization.UI_General.Share, ScriptLocalization.Sharing.ShareScore, screenshot, string.Empty);
					}
					break;
				}
			case eButton.RESULTS_CONTINUE:
				Main.UIManager.HidePage(cPage.ePage.RESULTS_SCREEN);
				Main.UIManager.HidePage(cPage.ePage.STACK_SCORING_SCREEN);
				Main.CatStackManager.SetState(cCatStackManager.eState.NONE);
				break;
			case eButton.PRIVACY_ACCEPT:
				cPrivacyHelper.SetConsent(true);
				break;
			case eButton.MUSIC:
				// The setting stores "disabled", so its new value is negated before music is
				// switched; toggling to disabled turns music off.
				Main.AudioManager.ToggleMusicGlobal(!TogglePlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_DISBLED_AUDIO));
				break;
			case eButton.SOUND:
				Main.AudioManager.ToggleSoundsGlobal(!TogglePlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_DISBLED_SFX));
				break;
			case eButton.HAPTICS:
				TogglePlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_HAPTIC_DISABLED);
				break;
			case eButton.FORCE_TOUCH:
				TogglePlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_FORCETOUCH_ENABLED);
				break;
			case eButton.BATTERY_SAVER:
				// Stores 1 when the battery-saver setting is not disabled and 0 when it is, then
				// the frame rate is reapplied from it.
				PlayerPrefs.SetInt(cGlobalData.PREF_KEY_BATTERY_SAVER, TogglePlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_BATTERYSAVER_DISABLED) ? 0 : 1);
				Main.QualityManager.UpdateTargetFrameRate();
				break;
		}

		// Relies on MUSIC through BATTERY_SAVER being consecutive in eButton; a new setting button
		// must be placed inside that range to get the refresh.
		if (m_Button >= eButton.MUSIC && m_Button <= eButton.BATTERY_SAVER && Main.SettingsScreen != null)
		{
			Main.SettingsScreen.Refresh();
		}
	}

	// Flips and saves a player setting, returns the new value
	private bool TogglePlayerSetting(cSaveDataComponent_Player.ePlayerSettings setting)
	{
		bool bValue = !Main.SaveDataPlayer.GetPlayerSetting(setting);
		Main.SaveDataPlayer.SetPlayerSetting(setting, bValue);
		return bValue;
	}
}
