/*
 * Registers with the privacy helper on Awake and starts AppsFlyer only once consent is given or
 * bypassed; after that, consent changes just stop or resume tracking.
 */
using UnityEngine;

public class cAppsFlyerSetup : MonoBehaviour, IPrivacyListener {
    private bool m_Initialised = false;
    private void Awake() {
        cPrivacyHelper.RegisterListener(this);
    }
    private void Initialise() {
        // The guard keeps the SDK setup to one run, however many consent callbacks arrive.
        if (!m_Initialised) {
            AppsFlyer.setAppsFlyerKey("YOUR_APPSFLYER_DEV_KEY");
            AppsFlyer.setAppID(Application.identifier);
            AppsFlyer.init("YOUR_APPSFLYER_DEV_KEY", "AppsFlyerTrackerCallbacks");
            m_Initialised = true;
        }
    }
    public void OnConsentGiven(bool bConsented) {
        if (m_Initialised) {
            AppsFlyer.stopTracking(!bConsented);
        }
        else {
            // A refusal before setup leaves AppsFlyer uninitialised.
            if (bConsented) {
                Initialise();
                AppsFlyer.stopTracking(false);
            }
        }
    }
    public void OnConsentBypassed() {
        Initialise();
        AppsFlyer.stopTracking(false);
    }
}
