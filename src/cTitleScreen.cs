/*
 * Shows the title screen elements that match the player's progress: a store call-to-action for
 * unlocked cats not yet opened in the store, the no-ads offer while the remove-ads item is not
 * owned, and separate object lists for before and after the first-time tutorial. Refresh runs on
 * every enable, and the privacy page is opened on Start when consent is required.
 */
using System.Collections.Generic;
using UnityEngine;

public class cTitleScreen : MonoBehaviour
{
    [SerializeField] private GameObject m_NoAdsHolder;

    public GameObject m_StoreCTA;

    public List<GameObject> m_FTUEEnableObjects = new List<GameObject>();
    public List<GameObject> m_FTUEDisableObjects = new List<GameObject>();

    private void Awake()
    {
        Main.TitleScreen = this;
    }

    private void Start()
    {
        if (cPrivacyHelper.GetConsentRequired())
        {
            Main.UIManager.ShowPage(cPage.ePage.PRIVACY_SCREEN);
        }
    }

    private void OnEnable()
    {
        Main.CameraManager.SetCameraOffsetMode(true, false, false);
        Refresh();
    }

    public void Refresh()
    {
        bool hasUnvieweditems = Main.SaveDataPlayer.AnyUnlockedCatsNotSeenInStore();
        m_StoreCTA.SetActive(hasUnvieweditems);
        
        // The no-ads offer is shown only while the remove-ads item balance is zero.
        m_NoAdsHolder.SetActive(Main.FatStoreManager.GetItemBalance("remove_adverts_01") == 0);

        bool bFTUEComplete = Main.SaveDataPlayer.FTUEComplete;

        // Objects in the disable list are shown only once the tutorial is complete. SetActive is
        // called only when the state actually differs.
        int count = m_FTUEDisableObjects.Count;
        for (int i = 0; i < count; i++)
        {
            if (m_FTUEDisableObjects[i].activeSelf != bFTUEComplete)
                m_FTUEDisableObjects[i].SetActive(bFTUEComplete);
        }

        // Objects in the enable list are the opposite: they are shown only until the tutorial is
        // complete.
        count = m_FTUEEnableObjects.Count;
        for (int i = 0; i < count; i++)
        {
            if (m_FTUEEnableObjects[i].activeSelf == bFTUEComplete)
                m_FTUEEnableObjects[i].SetActive(!bFTUEComplete);
        }
    }
}
