/*
 * One store card for a cat theme. Refresh reads the unlock and seen-in-store state from the theme
 * manager and then sets every visual to match: a 3D preview, lock icons, backgrounds,
 * call-to-action and the social media like button. Setup must be called first, because it stores
 * the theme and subscribes to the static theme-unlocked event, so unlocks from elsewhere refresh
 * the card; OnDestroy removes that subscription. A social media unlock is done in two steps:
 * TryUnlockWithLikes opens the page and raises a flag, and when the app gets focus back
 * OnApplicationFocus clears the flag, unlocks the theme, updates challenge progress and the store
 * count, and sends a resource analytics event.
 */
using UnityEngine;
using UnityEngine.UI;
using GameAnalyticsSDK;
using TMPro;

public class cStoreItemCard : MonoBehaviour
{
    /// <summary>
    /// Filled in by Refresh from the theme manager, not set in the inspector.
    /// </summary>
    [Header("Shop Item Data (set during run time - leave empty)")]
    public bool m_bUnlocked;

    public bool m_bSeenInStore = false;
    public cCatTheme m_CatThemeData;
    public cBaseTheme m_BaseThemeData;
    
    /// <summary>
    /// Preview instance created on the first Refresh and reused by later refreshes.
    /// </summary>
    private cStackablePreview m_StackablePreview;

    [Header("Components")]
    public Image m_FullSizeImage;

    public Image m_IconImage;
    public Image m_IconOutlineImage;
    public Transform m_ContentHolder;
    /// <summary>
    /// Transform of the preview, set by Refresh; TriggerPfx searches it for particle systems.
    /// </summary>
    private Transform m_Content;
    public GameObject m_LockedIcon;
    public GameObject m_CallToAction;

    [Space]
    public Button m_PanelPurchaseButton;

    public Button m_DetailsButton;

    public Button m_LikeButton;
    public Image m_LikeButtonIcon;
    public TextMeshProUGUI m_LikeButtonText;

    public Button m_VideoButton;
    public TextMeshProUGUI m_VideoButtonText;

    public Button m_CurrencyButton;
    public TextMeshProUGUI m_CurrencyButtonValueText;

    public GameObject m_LockedBackground;
    public GameObject m_BubbleBackground;

    public GameObject m_UnknownCatIndicator;
    
    [Space]
    public GameObject m_FreeLabel;

    [Header("Social Media Icons")]
    public Sprite m_FacebookIcon;

    public Sprite m_InstagramIcon;
    public Sprite m_TwitterIcon;

    /// <summary>
    /// Set when a social media page is opened for this card, and cleared once the unlock is granted
    /// when focus returns.
    /// </summary>
    private bool m_bUnlockForSocialMedia;

    private void OnApplicationFocus(bool focus)
    {
        // Only a focus gain acts, and only while the flag is set. Clearing the flag first means a
        // second focus event cannot unlock the item twice.
        if (focus)
        {
            if (m_bUnlockForSocialMedia)
            {
                m_bUnlockForSocialMedia = false;

                Main.ChallengeManager.UpdateChallengeProgress(GameEnums.eChallengeTypes.UNLOCK_CATS_TOTAL, 1);
                
                UnlockItem();
                Main.StoreScreen.UpdateUnlockedCount();

                // Rare skins are reported as a separate resource type in analytics.
                string sName = m_CatThemeData.m_bRareSkin
                    ? "ParticleCatSkin"
                    : "CatSkin";

                // Only the three social media methods send an analytics event; other unlock
                // methods still unlock the item but report nothing here.
                switch (m_BaseThemeData.m_eUnlockMethod)
                {
                    case eUnlockMethod.FacebookLike:
                        GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, sName, 1f, "Facebook",
                            m_BaseThemeData.name);
                        break;
                    case eUnlockMethod.InstgramLike:
                        GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, sName, 1f, "Instagram",
                            m_BaseThemeData.name);
                        break;
                    case eUnlockMethod.TwitterLike:
                        GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, sName, 1f, "Twitter",
                            m_BaseThemeData.name);
                        break;
                }
            }
        }
    }

    public void Setup(cCatTheme CatThemeData)
    {
        m_CatThemeData = CatThemeData;
        // The same object is stored as both the cat theme and the base theme, so unlock-method
        // checks read it through the base type.
        m_BaseThemeData = m_CatThemeData;

        Refresh();

        // Subscribes to the static event; OnDestroy removes it, so a destroyed card is not called
        // later.
        cThemeManager.OnCatThemeUnlocked += OnCatThemeUnlockedChanged;
    }

    private void OnDestroy()
    {
        cThemeManager.OnCatThemeUnlocked -= OnCatThemeUnlockedChanged;
    }

    private ParticleSystem[] m_Particles;

    /// <summary>
    /// The particle list is gathered once from the preview content and then reused, so particle
    /// systems added under the content later are not played.
    /// </summary>
    public void TriggerPfx()
    {
        if (m_Particles == null)
        {
            m_Particles = m_Content.GetComponentsInChildren<ParticleSystem>();
        }
        foreach (ParticleSystem ps in m_Particles)
        {
            ps.Play();
        }
    }

    public void Refresh()
    {
        m_bUnlocked = Main.ThemeManager.IsCatThememUnlocked(m_CatThemeData);
        m_bSeenInStore = Main.ThemeManager.HasCatThemeBeenSeenInStore(m_CatThemeData);

        if (m_bUnlocked)
        {
            Debug.Log("Unlocked Cat: " + m_CatThemeData.m_sID);
        }

        // The lock icon is used only for video lottery themes. Every other method shows no lock
        // icon, whatever its state.
        if (m_CatThemeData.m_eUnlockMethod == eUnlockMethod.VideoLottery)
        {
            m_LockedIcon.gameObject.SetActive(!m_bUnlocked);
        }
        else
        {
            m_LockedIcon.gameObject.SetActive(false);
        }

        if (m_StackablePreview == null)
        {
            // The pooled template is picked by the theme's stackable type counted from SHAPE_01,
            // so SHAPE_01 uses entry 0 and the next type uses entry 1.
            int templateIndex = (int)m_CatThemeData.m_StackableType - (int)GameEnums.eStackableType.SHAPE_01;
            cStackablePreview template = Main.Pooling.m_PooledPreviewReferences[templateIndex];
            GameObject newGO = Instantiate(template.gameObject, m_ContentHolder.transform.position, template.transform.rotation,
                m_ContentHolder);

            m_StackablePreview = newGO.GetComponent<cStackablePreview>();
        }

        // The theme is applied to the preview on every refresh, not only when the preview is
        // created.
        m_StackablePreview.m_ShapeTheme.Spawn(m_CatThemeData);

        // The scale is saved before re-parenting and set back afterwards, so moving the preview
        // into the holder does not change its scale. Its local position is then reset to the
        // holder's origin.
        Vector3 previewScale = m_StackablePreview.transform.localScale;
        m_Content = m_StackablePreview.transform;
        m_Content.SetParent(m_ContentHolder);

        m_Content.transform.localScale = previewScale;
        m_Content.localPosition = new Vector3();

        Animator anim = m_StackablePreview.transform.GetComponentInChildren<Animator>();

        if (anim != null)
        {
            // The preview animates only when the cat is unlocked.
            anim.enabled = m_bUnlocked;
        }

        bool bSocialMediaUnlock = m_BaseThemeData.GetIsSocialMediaUnlock();
        // The like button appears only for a locked theme that unlocks through social media. Its
        // label is "Like" for the Facebook method and "Follow" for the others.
        m_LikeButton.gameObject.SetActive(!m_bUnlocked && bSocialMediaUnlock);
        if (bSocialMediaUnlock)
        {
            m_LikeButtonText.SetText(m_BaseThemeData.m_eUnlockMethod == eUnlockMethod.FacebookLike
                ? I2.Loc.ScriptLocalization.UI_Store.Like
                : I2.Loc.ScriptLocalization.UI_Store.Follow);
        }

        // The free label marks locked themes that are not video lottery ones, that is the social
        // media unlocks.
        m_FreeLabel.SetActive(!m_bUnlocked && m_BaseThemeData.m_eUnlockMethod != eUnlockMethod.VideoLottery);

        m_LockedBackground.SetActive(!m_bUnlocked);
        m_BubbleBackground.SetActive(m_bUnlocked);

        // A locked card shows the unknown-cat indicator in place of the preview holder.
        m_UnknownCatIndicator.SetActive(!m_bUnlocked);
        m_ContentHolder.gameObject.SetActive(m_bUnlocked);

        // The call-to-action marks a cat that is unlocked but not yet opened from the store.
        m_CallToAction.SetActive(m_bUnlocked && !m_bSeenInStore);

        switch (m_BaseThemeData.m_eUnlockMethod)
        {
            case eUnlockMethod.VideoLottery:
                break;
            case eUnlockMethod.FacebookLike:
                m_LikeButtonIcon.sprite = m_FacebookIcon;
                break;
            case eUnlockMethod.InstgramLike:
                m_LikeButtonIcon.sprite = m_InstagramIcon;
                break;
            case eUnlockMethod.TwitterLike:
                m_LikeButtonIcon.sprite = m_TwitterIcon;
                break;
            // Any unlock method not listed here logs an error, but the rest of Refresh still runs.
            default:
                Debug.LogError("Invalid Unlock Method!");
                break;
        }

        TriggerPfx();
    }

    /// <summary>
    /// Forwards a tap on the whole panel to the first active button, checked in the order like,
    /// video, currency. It does nothing if none of them is active.
    /// </summary>
    public void OnPanelPurchaseButtonPressed()
    {
        if (m_LikeButton.gameObject.activeSelf)
        {
            m_LikeButton.onClick.Invoke();
        }
        else if (m_VideoButton.gameObject.activeSelf)
        {
            m_VideoButton.onClick.Invoke();
        }
        else if (m_CurrencyButton.gameObject.activeSelf)
        {
            m_CurrencyButton.onClick.Invoke();
        }
    }

    /// <summary>
    /// Opens the social media page for this theme's unlock method and sets the flag that
    /// OnApplicationFocus uses. For any other method it logs an error, plays the button sound and
    /// returns without setting the flag.
    /// </summary>
    public void TryUnlockWithLikes()
    {
        switch (m_BaseThemeData.m_eUnlockMethod)
        {
            case eUnlockMethod.FacebookLike:
                Application.OpenURL("https://www.facebook.com/samplestudio/");
                break;
            case eUnlockMethod.InstgramLike:

                Application.OpenURL("https://www.instagram.com/samplestudio/");
                break;
            case eUnlockMethod.TwitterLike:
                Application.OpenURL("https://twitter.com/samplestudio/");
                break;
            default:
                Debug.LogErrorFormat("Cannot open social media URL, invalid Unlock Method type! Type: {0}",
                    m_BaseThemeData.m_eUnlockMethod);
                Main.AudioManager.TryPlaySound(cAudioManager.eSound.BUTTON_PRESS);
                return;
        }

        m_bUnlockForSocialMedia = true;
    }

    /// <summary>
    /// Only unlocked cards open the details screen. The cat is marked as seen and saved first, so
    /// the Refresh at the end hides its call-to-action.
    /// </summary>
    public void TryShowDetailsScreen()
    {
        if (m_bUnlocked)
        {
            Main.SaveDataPlayer.SetCatThemeSeenInStore(m_CatThemeData);
            Main.SaveDataManager.SaveGame();

            Main.AudioManager.TryPlaySound(cAudioManager.eSound.BUTTON_PRESS);
            iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.SelectionChange);
            Main.CatStacker.PlayImpactSFX();
            Main.CatDetailsScreen.Setup(m_CatThemeData);

            Refresh();
        }
    }
    
    /// <summary>
    /// Unlocks the theme if one is set, marks the rate-me extra condition as passed, saves, and
    /// refreshes this card.
    /// </summary>
    public void UnlockItem()
    {
        if (m_CatThemeData != null)
        {
            Main.ThemeManager.UnlockCatTheme(m_CatThemeData);
        }
        
        Main.RateMeManager.GetRateMeRules().SetHasPassedAdditionalConditions(true);

        Main.SaveDataManager.SaveGame();
        
        Refresh();
    }

    private void OnCatThemeUnlockedChanged(cCatTheme unlockedTheme)
    {
        // The cat is compared by reference, so every card receives the event but only the card for
        // the unlocked theme updates.
        if (m_CatThemeData != null &&
            m_CatThemeData == unlockedTheme)
        {
            Main.StoreScreen.UpdateUnlockedCount();
            Refresh();
        }
    }

    /// <summary>
    /// Only the like and details buttons are changed; the video and currency buttons keep their own
    /// state.
    /// </summary>
    public void SetButtonsInteractable(bool interactable)
    {
        m_LikeButton.interactable = interactable;
        m_DetailsButton.interactable = interactable;
    }
    

    private int ANIM_IMPACT = Animator.StringToHash("Impact");
}
