/*
 * Reveals a newly unlocked cat. Setup picks a random locked theme, unlocks it, saves, and notes
 * whether the store was open so that Continue can return there. Each time the page is enabled,
 * Refresh swaps out any old preview, takes a pooled preview of the theme's type, puts it on the
 * forward sorting layers and fills in the localised name and description. UnlockAdditionalPrize
 * unlocks one more cat and then refreshes the open page or shows it. ReturnPreview puts the normal
 * layers back before the preview goes back to the pool.
 */
using TMPro;
using UnityEngine;

//----------------------------------
// cUnlockScreen
// Gift reveal: unlocks a random locked cat (results level-up gift, store video gift) and shows it;
// a video (ADDITIONAL_UNLOCK_PRIZE, cVideoAdController on this object) can unlock one more.
//----------------------------------
public class cUnlockScreen : MonoBehaviour, IAwake
{
    private cStackablePreview m_CurrentStackablePreview;

    [HideInInspector]
    public cCatTheme m_UnlockTheme;

    //UI Components
    public RectTransform m_StackablePreviewHolder;

    public TextMeshProUGUI m_NameText;
    public TextMeshProUGUI m_DescriptionText;

    public GameObject m_RareHolder;

    public string m_sForwardCatLayer;
    public string m_sNormalCatLayer;

    public string m_sForwardParticleLayer;
    public string m_sNormalParticleLayer;

    private cVideoAdController m_VideoController;
    private bool m_bAdditionalPrizeGiven;
    private cPage.ePage m_eReturnPage = cPage.ePage.INVALID;

    public void OnAwake()
    {
        Main.UnlockScreen = this;
        m_VideoController = GetComponent<cVideoAdController>();
    }

    public bool Setup()
    {
        // Returns false and changes nothing when no cat is locked.
        m_UnlockTheme = Main.ThemeManager.GetRandomLockedCat();
        if (!m_UnlockTheme)
            return false;

        //Opened from the store goes back to the store, otherwise back to the title
        m_eReturnPage = Main.UIManager.IsPageActive(cPage.ePage.STORE_SCREEN) ? cPage.ePage.STORE_SCREEN : cPage.ePage.INVALID;
        // Cleared for each new reveal, so the video offer can come back.
        m_bAdditionalPrizeGiven = false;

        UnlockTheme();
        return true;
    }

    public void UnlockAdditionalPrize()
    {
        cCatTheme t_Theme = Main.ThemeManager.GetRandomLockedCat();
        // With no locked cat left, nothing is unlocked, but the page is still refreshed or shown.
        if (t_Theme)
        {
            m_UnlockTheme = t_Theme;
            m_bAdditionalPrizeGiven = true;
            UnlockTheme();

            // The analytics resource name depends on whether the skin is rare.
            string sName = m_UnlockTheme.m_bRareSkin ? "ParticleCatSkin" : "CatSkin";
            Main.AnalyticsManager.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, sName, 1, "RewardVideo", "Unlock");
        }

        // OnEnable already refreshes a page as it is shown, so an explicit refresh is only needed
        // when the page is open already.
        if (Main.UIManager.IsPageActive(cPage.ePage.UNLOCK_SCREEN))
            Refresh();
        else
            Main.UIManager.ShowPage(cPage.ePage.UNLOCK_SCREEN);
    }

    //Button callback
    public void ContinueButtonPressed()
    {
        ReturnPreview();
        Main.UIManager.HidePage(cPage.ePage.UNLOCK_SCREEN);

        // INVALID means the screen was not opened from the store, so the run state goes to NONE
        // instead.
        if (m_eReturnPage != cPage.ePage.INVALID)
            Main.UIManager.ShowPage(m_eReturnPage);
        else
            Main.CatStackManager.SetState(cCatStackManager.eState.NONE);
    }

    private void UnlockTheme()
    {
        Main.ThemeManager.UnlockCatTheme(m_UnlockTheme);
        Main.ThemeManager.RefreshLockedCatThemes();
        Main.ChallengeManager.UpdateChallengeProgress(GameEnums.eChallengeTypes.UNLOCK_CATS_TOTAL, 1);
        Main.SaveDataManager.SaveGame();
    }

    private void OnEnable()
    {
        Refresh();
    }

    private void Refresh()
    {
        ReturnPreview();

        if (m_VideoController)
            m_VideoController.Show(!m_bAdditionalPrizeGiven && Main.ThemeManager.GetLockedCatCount() > 0);

        // Without a theme, only the video offer is updated.
        if (!m_UnlockTheme)
            return;

        Main.AudioManager.TryPlaySound(cAudioManager.eSound.SKIN_UNLOCKED);

        if (m_RareHolder)
            m_RareHolder.SetActive(m_UnlockTheme.m_bRareSkin);

        //Spawn new stackable, sized as the pool's reference
        cStackablePreview t_RunningStackablePreview = Main.Pooling.m_PooledPreviewReferences[(int)m_UnlockTheme.m_StackableType - (int)GameEnums.eStackableType.SHAPE_01];

        m_CurrentStackablePreview = Main.Pooling.PopPreview(m_UnlockTheme.m_StackableType);
        m_CurrentStackablePreview.transform.SetParent(m_StackablePreviewHolder);
        m_CurrentStackablePreview.transform.localPosition = Vector3.zero;
        m_CurrentStackablePreview.transform.localScale = t_RunningStackablePreview.transform.localScale;
        m_CurrentStackablePreview.transform.rotation = t_RunningStackablePreview.transform.rotation;

        m_CurrentStackablePreview.m_ShapeTheme.Spawn(m_UnlockTheme);
        SetLayers(m_sForwardCatLayer, m_sForwardParticleLayer);

        //UI
        string t_sTranslation;
        I2.Loc.LocalizationManager.TryGetTranslation(m_UnlockTheme.m_sName, out t_sTranslation);
        m_NameText.SetText(t_sTranslation);
        I2.Loc.LocalizationManager.TryGetTranslation(m_UnlockTheme.m_sDescription, out t_sTranslation);
        m_DescriptionText.SetText(t_sTranslation);
    }

    private void ReturnPreview()
    {
        // The null check makes repeated calls harmless, for example Continue after Refresh.
        if (m_CurrentStackablePreview == null)
            return;

        // The normal layers are restored before the preview is pushed, so pooled previews do not
        // keep the forward layers.
        SetLayers(m_sNormalCatLayer, m_sNormalParticleLayer);
        Main.Pooling.PushPreview(m_CurrentStackablePreview);
        m_CurrentStackablePreview = null;
    }

    private void SetLayers(string sCatLayer, string sParticleLayer)
    {
        foreach (SpriteRenderer t_Renderer in m_CurrentStackablePreview.GetComponentsInChildren<SpriteRenderer>())
            t_Renderer.sortingLayerName = sCatLayer;

        foreach (ParticleSystem t_Particles in m_CurrentStackablePreview.GetComponentsInChildren<ParticleSystem>())
            t_Particles.GetComponent<ParticleSystemRenderer>().sortingLayerName = sParticleLayer;
    }
}
