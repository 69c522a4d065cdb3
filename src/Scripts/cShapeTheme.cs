/*
 * Caches the sprite renderer on the same object and its material, plus shader property IDs for two
 * colour slots. It also resizes the sprite's horizontal size for sliced checkpoints. Init runs
 * once, guarded by a flag, from Awake or from Spawn, whichever comes first.
 */
using UnityEngine;

public class cShapeTheme : MonoBehaviour
{
    [HideInInspector]
    public SpriteRenderer m_BodyRenderer;
    Material m_BodyMaterial;

    int m_nBodyMaterial_Colour;

    int m_nBodyMaterial_ColourAlt;

    int m_nBodyMaterial_Pattern;

    bool m_bInitialised = false;

    private void Awake()
    {
        Init();
    }

    private void Init()
    {
        if (m_bInitialised)
        {
            return;
        }
        m_BodyRenderer = GetComponent<SpriteRenderer>();
        if (m_BodyRenderer != null)
        {
            m_BodyMaterial = m_BodyRenderer.material;
            m_nBodyMaterial_Colour = Shader.PropertyToID("_Colour_A");
            m_nBodyMaterial_ColourAlt = Shader.PropertyToID("_Colour_B");
        }
        m_bInitialised = true;
    }

    public void Spawn(cCatTheme theme)
    {
        Init();
    }

    /// <summary>
    /// Only the width changes; the height is kept. This needs a SpriteRenderer, which Init looks
    /// up.
    /// </summary>
    public void SetSlicedSize(float fSize)
    {
        Vector2 vSize = m_BodyRenderer.size;
        vSize.x = fSize;
        m_BodyRenderer.size = vSize;
    }
}
