/*
 * Changes settings through the settings page and checks the audio sources, frame rate, quality
 * level, language and credits, several of them across a reboot. Playing looks through the audio
 * manager's child AudioSources by name prefix: "Music_" for music and "Channel_" for sound. One
 * test builds a second cAudioManager inactive and gives it the music list before activating it.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SettingsTests : GameTestBase
{
	private static bool Playing(string sPrefix)
	{
		// True when any child source with the prefix is playing at that moment.
		return Main.AudioManager.GetComponentsInChildren<AudioSource>().Any(s => s.name.StartsWith(sPrefix) && s.isPlaying);
	}

	[Fact]
	public void MusicAndSound_TurnOffAndOn_AndTheChoiceSurvivesARestart()
	{
		Boot();
		Run("click SettingsButton");
		Assert.True(Playing("Music_"));
		Run("click MusicButton");
		Assert.Contains("MusicDisabledHolder: Off", cHost.GetVisibleTexts());
		Run("click SoundButton");
		Assert.Contains("SoundDisabledHolder: Off", cHost.GetVisibleTexts());
		Assert.False(Playing("Music_"));
		Assert.False(Playing("Channel_"));

		// The reboot reads the saved choice, so both stay off until switched back.
		Boot();
		Run("click SettingsButton");
		Assert.False(Playing("Music_"));
		Assert.Contains("MusicDisabledHolder: Off", cHost.GetVisibleTexts());
		Assert.Contains("SoundDisabledHolder: Off", cHost.GetVisibleTexts());
		Run("click MusicButton");
		Assert.DoesNotContain("MusicDisabledHolder: Off", cHost.GetVisibleTexts());
		Run("click SoundButton");
		Assert.DoesNotContain("SoundDisabledHolder: Off", cHost.GetVisibleTexts());
		Run("click CloseButton");
		// After both are turned back on, closing settings has music and sound playing again.
		Assert.True(Playing("Music_"));
		Assert.True(Playing("Channel_"));
	}

	[Fact]
	public void Music_StartedWithoutAFade_PlaysOnTheSourceThatIsStopped()
	{
		Boot();
		// With fading off, starting music must use the stopped source, leaving exactly one music
		// source playing.
		Main.AudioManager.m_MusicShouldFadeInOut = false;
		Run("click SettingsButton");
		Run("click MusicButton");
		Run("click MusicButton");
		Main.AudioManager.PlayMusic(cAudioManager.eMusic.MAIN_MENU);
		Assert.Single(Main.AudioManager.GetComponentsInChildren<AudioSource>(), s => s.name.StartsWith("Music_") && s.isPlaying);

		Main.AudioManager.StopMusic(0.0f);
		// Stopping, playing with no fade and stopping again must leave no music source playing.
		Main.AudioManager.PlayMusic(cAudioManager.eMusic.MAIN_MENU, 0.0f);
		Main.AudioManager.StopMusic(0.0f);
		Assert.False(Playing("Music_"));
	}

	[Fact]
	public void Music_TurnedOnBeforeAnyMusicWasPlayed_StaysQuiet()
	{
		Boot();
		GameObject go = new GameObject("AudioManager");
		// Kept inactive until the music list is set, so its setup runs with the list in place.
		go.SetActive(false);
		cAudioManager audioManager = go.AddComponent<cAudioManager>();
		audioManager.m_MusicList = Main.AudioManager.m_MusicList;
		go.SetActive(true);
		// Turning music off and on before anything was played leaves it enabled, but no music
		// source starts.
		audioManager.ToggleMusicGlobal(false);
		audioManager.ToggleMusicGlobal(true);
		Assert.True(audioManager.IsMusicEnabled());
		Assert.False(Playing("Music_"));
	}

	[Fact]
	public void BatterySaver_Toggles_AndHapticsAndForceTouchAreHiddenOnADeviceWithout()
	{
		Boot();
		Run("click SettingsButton");
		// The slider at 2, once applied, gives 30 fps. The battery button then raises it to 60 and
		// shows Off.
		Run("slide QualitySlider 2");
		Run("click ApplyButton");
		Assert.Equal(30, Application.targetFrameRate);
		Run("click BatteryButton");
		Assert.Equal(60, Application.targetFrameRate);
		Assert.Contains("BatteryDisabledHolder: Off", cHost.GetVisibleTexts());
		// No haptic or force-touch text shows, because the test device has neither.
		Assert.DoesNotContain(cHost.GetVisibleTexts(), s => s.StartsWith("Haptic") || s.StartsWith("ForceTouch"));
	}

	[Fact]
	public void Quality_ChosenAndApplied()
	{
		Boot();
		Run("click SettingsButton");
		// The slider at 0 shows MEDIUM until Apply switches to LOW. That sets quality index 3 and
		// a screen width of 540.
		Run("slide QualitySlider 0");
		Assert.Equal(cQualityManager.eQuality.MEDIUM, Main.QualityManager.GetQualityLevel());
		Run("click ApplyButton");
		Assert.Equal(cQualityManager.eQuality.LOW, Main.QualityManager.GetQualityLevel());
		Assert.Equal(3, QualitySettings.GetQualityLevel());
		Assert.Equal(540, Screen.width);
	}

	[Fact]
	public void Language_ChangesTheTitle_AndIsKeptAfterARestart()
	{
		Boot();
		Run("click SettingsButton");
		Run("click FrenchButton");
		Assert.Contains("TapToPlayText: TOUCHE POUR JOUER", cHost.GetVisibleTexts());
		// In French the high-score text has a space before the unit: "0 m".
		Assert.Contains("HighscoreText: 0 m", cHost.GetVisibleTexts());

		Boot();
		Assert.Contains("TapToPlayText: TOUCHE POUR JOUER", cHost.GetVisibleTexts());
	}

	[Fact]
	public void Credits_ShowTheRolesAndNames()
	{
		Boot();
		Run("click SettingsButton");
		Run("click CreditsButton");
		Run("wait 1");
		Assert.Contains("CREDITS_SCREEN", cHost.GetActivePages());
		Assert.Contains("RoleText: Made by", cHost.GetVisibleTexts());
		Assert.Contains("StaffText: The Cat Stack team", cHost.GetVisibleTexts());
		Assert.Contains("RoleText: Fonts", cHost.GetVisibleTexts());
	}
}
