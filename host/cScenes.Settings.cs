/*
 * Builds the settings panel as a hidden child of the title page, opened and closed by simple
 * SetActive buttons rather than the page system. Each setting's toggle comes from Toggle, which
 * returns the "Off" label that cSettingsScreen keeps. The quality slider only reports its value,
 * and the Apply button commits the change. The credits page gets a hidden role-group template, a
 * scroll view set through reflection, and settings read from JSON.
 */
using UnityEngine;
using UnityEngine.UI;

// The title's settings panel (a panel on the title page, not a page of its own: the title's buttons open and
// close it) with its toggles, quality slider and language buttons, and the credits page it opens.
public static partial class cScenes
{
	private static void BuildSettings(GameObject ui, Transform title)
	{
		Localized(title, "HighscoreText", "UI/General/HighscoreValue");
		// The panel is inactive until the SettingsButton lambda turns it on; the OK button turns
		// it off again.
		GameObject panel = Ui("SettingsPanel", title);
		panel.SetActive(false);
		cSettingsScreen settings = panel.AddComponent<cSettingsScreen>();
		RectTransform open = Button(title, "SettingsButton", "UI/SettingsScreen/Settings", () => panel.SetActive(true));
		open.anchoredPosition = new Vector2(400.0f, 700.0f);
		Button(panel.transform, "CloseButton", "UI/General/OKButton", () => panel.SetActive(false));
		Localized(panel.transform, "SettingsTitle", "UI/SettingsScreen/Settings");

		settings.m_MusicDisabledHolder = Toggle(panel.transform, "Music", "UI/SettingsScreen/Music", cButton.eButton.MUSIC);
		settings.m_SoundDisabledHolder = Toggle(panel.transform, "Sound", "UI/SettingsScreen/SFX", cButton.eButton.SOUND);
		// Haptic and force-touch each get a holder object around their toggle, so the row and its
		// "Off" mark are separate objects given to cSettingsScreen.
		settings.m_HapticHolder = Ui("HapticHolder", panel.transform);
		settings.m_HapticDisabledHolder = Toggle(settings.m_HapticHolder.transform, "Haptic", "UI/SettingsScreen/HapticFeedback", cButton.eButton.HAPTICS);
		settings.m_BatteryDisabledHolder = Toggle(panel.transform, "Battery", "UI/SettingsScreen/BatterySaver", cButton.eButton.BATTERY_SAVER);
		settings.m_ForceTouchHolder = Ui("ForceTouchHolder", panel.transform);
		settings.m_ForceTouchDisabledHolder = Toggle(settings.m_ForceTouchHolder.transform, "ForceTouch", "UI/SettingsScreen/3DTouch", cButton.eButton.FORCE_TOUCH);

		Localized(panel.transform, "QualityText", "UI/QualityScreen/QualitySettings");
		Slider slider = Ui("QualitySlider", panel.transform).AddComponent<Slider>();
		// minValue stays at the Slider default of 0, so with wholeNumbers the slider snaps to each
		// integer from 0 to HIGH's enum value.
		slider.maxValue = (float)cQualityManager.eQuality.HIGH;
		slider.wholeNumbers = true;
		// The float argument is ignored; the handler reads the value from the slider itself.
		slider.onValueChanged.AddListener(f => settings.OnQualitySliderChanged(slider));
		settings.m_QualitySlider = slider;
		// Moving the slider does not apply the quality; only this button calls
		// TryApplyQualityChanges.
		Button(panel.transform, "ApplyButton", "UI/QualityScreen/QualityDone", settings.TryApplyQualityChanges);

		Localized(panel.transform, "LanguageText", "UI/SettingsScreen/LanguageSelect");
		Button(panel.transform, "EnglishButton", "English", cButton.eButton.NONE).gameObject.AddComponent<cChangeLanguageButton>().m_LanguageCode = "en";
		Button(panel.transform, "FrenchButton", "Français", cButton.eButton.NONE).gameObject.AddComponent<cChangeLanguageButton>().m_LanguageCode = "fr";

		Transform credits = Page(ui, cPage.ePage.CREDITS_SCREEN, typeof(cCreditsScreen));
		Button(panel.transform, "CreditsButton", "UI/SettingsScreen/Credits", () => Main.UIManager.ShowPage(cPage.ePage.CREDITS_SCREEN));
		Button(credits, "CreditsBackButton", "UI/General/OKButton", () => Main.UIManager.HidePage(cPage.ePage.CREDITS_SCREEN));
		Localized(credits, "CreditsTitle", "UI/Credits/Title");
		ScrollRect scroll = Ui("ScrollView", credits).AddComponent<ScrollRect>();
		scroll.content = Ui("Content", scroll.transform).GetComponent<RectTransform>();
		// The role group is a template: it stays inactive and is handed to cCreditsScreen as
		// m_RoleGroupTemplate.
		GameObject group = Ui("RoleGroup", scroll.content);
		group.SetActive(false);
		group.AddComponent<VerticalLayoutGroup>();
		cCreditScreenRoleGroup roleGroup = group.AddComponent<cCreditScreenRoleGroup>();
		roleGroup.m_RoleText = Label(group.transform, "RoleText", string.Empty);
		roleGroup.m_StaffText = Label(group.transform, "StaffText", string.Empty);
		roleGroup.m_StaffText.rectTransform.sizeDelta = new Vector2(800.0f, 60.0f);

		cCreditsScreen creditsScreen = credits.GetComponent<cCreditsScreen>();
		// m_ScrollView is a non-public instance field, so it is set by reflection; if it is
		// renamed, GetField returns null and SetValue throws.
		typeof(cCreditsScreen).GetField("m_ScrollView", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(creditsScreen, scroll);
		creditsScreen.m_RoleGroupTemplate = roleGroup;
		// A fresh instance is overwritten from the loaded JSON, so fields missing from that text
		// keep their defaults.
		creditsScreen.m_CreditsSettings = ScriptableObject.CreateInstance<cCreditsSettings>();
		creditsScreen.m_CreditsSettings.name = "CreditSettings";
		JsonUtility.FromJsonOverwrite(Load("CreditSettings"), creditsScreen.m_CreditsSettings);
	}

	// A settings toggle: its cButton flips the setting; its "Off" mark is the holder cSettingsScreen shows
	private static GameObject Toggle(Transform panel, string sName, string sTerm, cButton.eButton eButton)
	{
		// The button is named sName plus "Button", and its child "Off" label is what the caller
		// stores as the disabled holder.
		RectTransform button = Button(panel, sName + "Button", sTerm, eButton);
		return Localized(button, sName + "DisabledHolder", "UI/General/Off").gameObject;
	}
}
