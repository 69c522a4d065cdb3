using System.Collections.Generic;
using UnityEngine;

// The privacy consent question: asked once (PRIVACY_SCREEN), the answer kept in PlayerPrefs.
// Listeners hear OnConsentGiven when the player answers; one that registers once the answer is
// known from an earlier session is told at once (OnConsentBypassed if consented, else OnConsentGiven(false)).
public static class cPrivacyHelper
{
	private const string CONSENT_KEY = "PRIVACY_CONSENT";
	private const int CONSENT_UNKNOWN = -1;

	private static List<IPrivacyListener> s_Listeners = new List<IPrivacyListener>();

	public static bool GetConsentRequired()
	{
		return PlayerPrefs.GetInt(CONSENT_KEY, CONSENT_UNKNOWN) == CONSENT_UNKNOWN;
	}

	public static void RegisterListener(IPrivacyListener listener)
	{
		if (s_Listeners.Contains(listener))
		{
			return;
		}
		s_Listeners.Add(listener);

		int nConsent = PlayerPrefs.GetInt(CONSENT_KEY, CONSENT_UNKNOWN);
		if (nConsent == 1)
		{
			listener.OnConsentBypassed();
		}
		else if (nConsent == 0)
		{
			listener.OnConsentGiven(false);
		}
	}

	public static void UnregisterPrivacyListener(IPrivacyListener listener)
	{
		s_Listeners.Remove(listener);
	}

	// The privacy page's answer (its accept button is a cButton PRIVACY_ACCEPT)
	public static void SetConsent(bool bConsented)
	{
		PlayerPrefs.SetInt(CONSENT_KEY, bConsented ? 1 : 0);
		PlayerPrefs.Save();

		// Listeners destroyed without unregistering are dropped
		s_Listeners.RemoveAll(listener => listener is Object && (Object)listener == null);

		List<IPrivacyListener> listeners = new List<IPrivacyListener>(s_Listeners);
		for (int i = 0; i < listeners.Count; i++)
		{
			listeners[i].OnConsentGiven(bConsented);
		}

		if (Main.UIManager != null)
		{
			Main.UIManager.HidePage(cPage.ePage.PRIVACY_SCREEN);
		}
	}
}
