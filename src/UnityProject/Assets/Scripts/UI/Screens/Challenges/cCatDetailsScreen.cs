/*
 * Shows a chosen cat theme. Setup stores the theme before calling ShowPage, because OnEnable reads
 * it. On each enable, OnEnable returns any previous preview to the pool and pops a new preview for
 * the theme's stackable type. It copies the scale and rotation of the pool's reference preview
 * onto it. It then fills the localized name and description and moves the preview's sprites and
 * particles onto the forward sorting layers.
 */
using TMPro;
using UnityEngine;

public class cCatDetailsScreen : MonoBehaviour, IAwake
{
    /// <summary>
    /// Preview currently parented under the holder; on the next enable it is moved back to the
    /// normal layers and returned to the pool.
    /// </summary>
    private cStackablePreview m_CurrentStackablePreview;

    [HideInInspector]
    public cCatTheme m_UnlockTheme;

    //UI Components
    public RectTransform m_StackablePreviewHolder;

    public TextMeshProUGUI m_NameText;
    public TextMeshProUGUI m_DescriptionText;

    public string m_sForwardCatLayer;
    public string m_sNormalCatLayer;

    public string m_sForwardParticleLayer;
    public string m_sNormalParticleLayer;

    public void OnAwake()
    {
        Main.CatDetailsScreen = this;
    }

    public void Setup(cCatTheme DetailTheme)
    {
        m_UnlockTheme = DetailTheme;

        Main.UIManager.ShowPage(cPage.ePage.CAT_DETAILS_SCREEN);
    }

    private void OnEnable()
    {
        //Find all running cats
        if (m_CurrentStackablePreview != null)
        {
            // Normal sorting layers are restored before the preview goes back to the pool, so a
            // reused instance is not left drawn on the forward layers.
            SpriteRenderer[] t_OldSpriteRenderers = m_CurrentStackablePreview.GetComponentsInChildren<SpriteRenderer>();
            foreach(SpriteRenderer t_Renderer in t_OldSpriteRenderers)
                t_Renderer.sortingLayerName = m_sNormalCatLayer;

            //Find all running particles
            ParticleSystem[] t_OldPlayingParticles = m_CurrentStackablePreview.GetComponentsInChildren<ParticleSystem>();
            foreach (ParticleSystem t_Particles in t_OldPlayingParticles)
            {
                ParticleSystemRenderer t_ParticleRenderer = t_Particles.GetComponent<ParticleSystemRenderer>();
                t_ParticleRenderer.sortingLayerName = m_sNormalParticleLayer;
            }
            Main.Pooling.PushPreview(m_CurrentStackablePreview);
            m_CurrentStackablePreview = null;
        }

        // With no theme assigned, the old preview is still released but nothing new is spawned.
        if (!m_UnlockTheme)
            return;

        int t_StackableType = (int)m_UnlockTheme.m_StackableType;
        // Pool references are indexed from SHAPE_01, so the enum value is offset by it. For
        // example, a type two past SHAPE_01 reads index 2.
        int t_RealIndex = t_StackableType - (int)GameEnums.eStackableType.SHAPE_01;

        //Spawn new stackable
        cStackablePreview t_RunningStackablePreview = Main.Pooling.m_PooledPreviewReferences[t_RealIndex];
        // Scale and rotation come from the pool's reference preview, so the popped instance
        // matches it after being reparented under the holder.
        Vector3 t_PreviewScale = t_RunningStackablePreview.transform.localScale;

        m_CurrentStackablePreview = Main.Pooling.PopPreview(m_UnlockTheme.m_StackableType);
        m_CurrentStackablePreview.transform.SetParent(m_StackablePreviewHolder);
        m_CurrentStackablePreview.transform.localPosition = Vector3.zero;
        m_CurrentStackablePreview.transform.localScale = t_PreviewScale;
        m_CurrentStackablePreview.transform.rotation = t_RunningStackablePreview.transform.rotation;

        m_CurrentStackablePreview.m_ShapeTheme.Spawn(m_UnlockTheme);

        //UI
        string t_sTranslation;
        I2.Loc.LocalizationManager.TryGetTranslation(m_UnlockTheme.m_sName, out t_sTranslation);
        m_NameText.SetText(t_sTranslation);
        I2.Loc.LocalizationManager.TryGetTranslation(m_UnlockTheme.m_sDescription, out t_sTranslation);
        m_DescriptionText.SetText(t_sTranslation);

        //Find all running cats
        SpriteRenderer[] t_SpriteRenderers = m_CurrentStackablePreview.GetComponentsInChildren<SpriteRenderer>();
        // Every sprite and particle renderer in the new preview moves to the forward layers so it
        // draws in front; the next enable undoes this.
        foreach (SpriteRenderer t_Renderer in t_SpriteRenderers)
            t_Renderer.sortingLayerName = m_sForwardCatLayer;

        //Find all running particles
        ParticleSystem[] t_PlayingParticles = m_CurrentStackablePreview.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem t_Particles in t_PlayingParticles)
        {
            ParticleSystemRenderer t_ParticleRenderer = t_Particles.GetComponent<ParticleSystemRenderer>();
            t_ParticleRenderer.sortingLayerName = m_sForwardParticleLayer;
        }
    }
}
