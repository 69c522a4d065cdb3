/*
 * Builds and runs the store page: on Awake it clones one card from a template for each cat theme
 * that is a store item, and on every enable it refreshes all cards and the unlocked count, then
 * scrolls to the top. The rewarded video and gift buttons are shown only while some cat is still
 * locked. Watched ads are counted in the player save as unredeemed, and once that count reaches a
 * number read from a configuration curve at the current ads level, the gift button takes the place
 * of the video button. OnGiftButton then moves the count into the redeemed total, raises the level
 * and opens the unlock screen.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class cStoreScreen : MonoBehaviour,
    IAwake
{
    [Header("Tabs")] [SerializeField] private eStoreTab m_eStoreTab;

    public enum eStoreTab
    {
        Balls = 0,
        Count
    }

    public GameObject m_GemsAwardedGameobject;
    /// <summary>
    /// Counts how long the gems-awarded effect has been visible; it only grows while the effect is
    /// active in the hierarchy.
    /// </summary>
    private float m_fParticleTimer;

    [Header("Store Items")] public cStoreItemCard m_StoreItemCardTemplate;
    private System.Collections.Generic.List<cStoreItemCard> m_StoreItemCards = new System.Collections.Generic.List<cStoreItemCard>();
    public string m_sVideoAdID;
    private cVideoAdController m_VideoController;
    public GameObject m_GiftButton;
    public TMPro.TextMeshProUGUI m_AdButtonCountText;
    public TMPro.TextMeshProUGUI m_CollectionCountText;
    public ScrollRect m_ScrollRect;

    /// <summary>
    /// The theme list is read live from the theme manager, not copied here.
    /// </summary>
    public System.Collections.Generic.List<cCatTheme> m_CatThemeList => Main.ThemeManager.m_CatThemes;

    public int m_iCatThemeCount
    {
        get { return this.m_CatThemeList.Count; }
    }

    [SerializeField] public cStoreTab[] m_Tabs = new cStoreTab[0];

    public void OnAwake()
    {
        Main.StoreScreen = this;
        m_VideoController = GetComponent<cVideoAdController>();
    }

    /// <summary>
    /// Cards are created in Awake, so the card list exists before the first OnEnable refreshes it.
    /// </summary>
    private void Awake()
    {
        InstantiateStoreCards();
        ChangeTab(m_eStoreTab);
    }

    private void OnEnable()
    {
        for (int i = 0; i < m_StoreItemCards.Count; i++)
        {
            m_StoreItemCards[i].Refresh();
        }

        UpdateUnlockedCount();

        // The scroll is reset at the end of the frame instead of right away, and the scroll view
        // is turned on at that point.
        StartCoroutine(ScrollToTop());

        // Locked themes are refreshed before they are counted, so the count below uses current
        // data.
        Main.ThemeManager.RefreshLockedCatThemes();

        if (Main.ThemeManager.GetLockedCatCount() > 0)
        {
            RefreshAdButton();
        }
        else
        {
            m_VideoController.Show(false);
            m_GiftButton.SetActive(false);
        }
    }

    private IEnumerator ScrollToTop()
    {
        yield return new WaitForEndOfFrame();

        m_ScrollRect.gameObject.SetActive(true);
        m_ScrollRect.verticalNormalizedPosition = 1.0f;
    }


    public void UpdateUnlockedCount()
    {
        // Shows unlocked over total store cats, for example "7/20".
        int storeCount = Main.ThemeManager.GetStoreCatCount();
        int unlocked = Main.ThemeManager.GetUnlockedStoreCatCount();

        m_CollectionCountText.SetText(string.Format("{0}/{1}", unlocked, storeCount));
    }

    private void InstantiateStoreCards()
    {
        int catCount = m_iCatThemeCount;
        int storeCatCount = Main.ThemeManager.GetStoreCatCount();

        for (int i = 0; i < catCount; i++)
        {
            if (m_CatThemeList[i].IsStoreItem())
            {
                // Each clone goes under the template's parent and gets that parent's layer, so
                // cards sit in the same list and render like it.
                cStoreItemCard card = Instantiate(
                    m_StoreItemCardTemplate, m_StoreItemCardTemplate.transform.parent);
                card.gameObject.layer = m_StoreItemCardTemplate.transform.parent.gameObject.layer;

                m_StoreItemCards.Add(card);
                card.Setup(m_CatThemeList[i]);
            }
        }

        // The template is hidden once the cards exist, so it never shows as an empty card.
        m_StoreItemCardTemplate.gameObject.SetActive(false);
    }

    private void ChangeTab(eStoreTab newTab)
    {
        m_eStoreTab = newTab;

        SetButtonsInteractable(true);
    }

    public void Update()
    {
        if (m_GemsAwardedGameobject != null)
        {
            if (m_GemsAwardedGameobject.activeInHierarchy)
            {
                this.m_fParticleTimer += Time.deltaTime;

                // The effect is hidden after 2.5 seconds and the timer is reset for the next time
                // it appears.
                if (this.m_fParticleTimer >= 2.5f)
                {
                    this.m_fParticleTimer = 0;
                    m_GemsAwardedGameobject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Can be run from the inspector context menu. It marks the tab for the current store tab as
    /// selected and all others as unselected, and it reads one entry from m_Tabs for each eStoreTab
    /// value before Count, so the array needs at least that many entries.
    /// </summary>
    [ContextMenu("Update Tab Displays")]
    private void UpdateTabDisplays()
    {
        int tabCount = (int)eStoreTab.Count;
        for (int tabCounter = 0; tabCounter < tabCount; ++tabCounter)
        {
            eStoreTab tabContainerTab = (eStoreTab)tabCounter;

            cStoreTab storeTab = m_Tabs[tabCounter];
            storeTab.SetSelectedState(tabContainerTab == m_eStoreTab);
        }
    }

    /// <summary>
    /// Sets the store page's buttons and every card's buttons together.
    /// </summary>
    public void SetButtonsInteractable(bool interactable)
    {
        Main.UIManager.TryGetPage(cPage.ePage.STORE_SCREEN).SetButtonsInteractable(interactable);

        for (int i = 0; i < m_StoreItemCards.Count; i++)
        {
            m_StoreItemCards[i].SetButtonsInteractable(interactable);
        }
    }

    /// <summary>
    /// A zero reward is ignored; any other value counts as one more watched ad, which is saved
    /// before the button is refreshed.
    /// </summary>
    public void OnRewardVideoWatched(int nReward)
    {
        if (nReward != 0)
        {
            Main.SaveDataPlayer.StoreAdsUnreedemed += 1;
            Main.SaveDataManager.SaveGame();

            RefreshAdButton();
        }
    }

    public void OnGiftButton()
    {
        // Moves all unredeemed ads into the redeemed total and raises the ads level, so the next
        // curve lookup may ask for a different number of ads.
        Main.SaveDataPlayer.StoreAdsReedemed += Main.SaveDataPlayer.StoreAdsUnreedemed;
        Main.SaveDataPlayer.StoreAdsUnreedemed = 0;
        Main.SaveDataPlayer.StoreAdsLevel += 1;
        Main.SaveDataManager.SaveGame();

        // The pages are changed and analytics sent only if the unlock screen reports a successful
        // setup; the ad counters are saved either way.
        if (Main.UnlockScreen.Setup())
        {
            Main.UIManager.ShowPage(cPage.ePage.UNLOCK_SCREEN);
            Main.UIManager.HidePage(cPage.ePage.STORE_SCREEN);

            string sName = Main.UnlockScreen.m_UnlockTheme.m_bRareSkin
                ? "ParticleCatSkin"
                : "CatSkin";

            Main.AnalyticsManager.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, sName, 1f, "RewardVideo",
                "Store");
        }
    }

    private void RefreshAdButton()
    {
        int watched = Main.SaveDataPlayer.StoreAdsUnreedemed;
        int level = Main.SaveDataPlayer.StoreAdsLevel;
        // The curve result is cast to int, so the decimal part is dropped.
        int count = (int)Main.CatStackManager.m_Configuration.m_StoreAdWatchCountCurve.Evaluate(level);

        // A curve value of zero at this level resets the ads level to 0 and reads the curve again,
        // so the sequence starts over.
        if (count == 0)
        {
            Main.SaveDataPlayer.StoreAdsLevel = 0;
            level = 0;
            count = (int)Main.CatStackManager.m_Configuration.m_StoreAdWatchCountCurve.Evaluate(level);
        }

        // Example: with 5 redeemed, 1 unredeemed and a needed count of 3, the label reads "6/8"
        // and the video button is shown. Once unredeemed reaches 3, the gift button is shown
        // instead.
        if (watched < count)
        {
            m_VideoController.Show(true);

            m_AdButtonCountText.SetText("{0}/{1}",
                Main.SaveDataPlayer.StoreAdsReedemed + Main.SaveDataPlayer.StoreAdsUnreedemed,
                Main.SaveDataPlayer.StoreAdsReedemed + count);
            m_GiftButton.SetActive(false);
        }
        else
        {
            m_VideoController.Show(false);
            m_GiftButton.SetActive(true);
        }
    }
}
