using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Switches the app language to m_LanguageCode, and hides itself when that language isn't
/// available.
/// </summary>
public class cChangeLanguageButton : MonoBehaviour
{
    public string m_LanguageCode = "en";

    private Button m_ButtonComponent;

    private List<string> m_AvailableLanguageCodes = new List<string>();

    private void Awake()
    {
        m_ButtonComponent = GetComponentInChildren<Button>(true);
        m_ButtonComponent.onClick.AddListener(ButtonPress);

        // Get the available languages.
        m_AvailableLanguageCodes = I2.Loc.LocalizationManager.GetAllLanguages();
        for (int nCounter = 0; nCounter < m_AvailableLanguageCodes.Count; ++nCounter)
        {
            // Initialize the available languages with their respecive language codes.
            m_AvailableLanguageCodes[nCounter] = I2.Loc.LocalizationManager.GetLanguageCode(m_AvailableLanguageCodes[nCounter]);
        }

        // Initialize the display state of the button according to the current language
        /* If the language ISN'T available, disable the button and exit out of the function.
         * */
        if (m_AvailableLanguageCodes.Contains(m_LanguageCode) == false)
        {
            gameObject.SetActive(false);
        }
    }

    private void ButtonPress()
    {
        // Pressing the current language changes nothing and logs no analytics event.
        if (IsCurrentLanguage() == false)
        {
            I2.Loc.LocalizationManager.CurrentLanguageCode = m_LanguageCode;
            Main.AnalyticsManager.LogSetLanguageChange();            
        }
    }

    public bool IsCurrentLanguage()
    {
        return I2.Loc.LocalizationManager.CurrentLanguageCode == m_LanguageCode;
    }

}
