/*
 * Recolours registered UI images, sprites and the skybox material to match one entry of
 * m_Backgrounds at a time, moving to the next entry after a set number of level returns. Images
 * register once and are stored in m_Images as ImageInfo records, each tagged with which background
 * colour it follows. OnLevelReturn advances the index and calls UpdateBackground, which gives
 * every record a new target colour. Update then blends records and skybox from the previous
 * background to the current one over m_fTransitionTime seconds.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;

public class cBackgroundManager : MonoBehaviour
{
    public enum eImageType
    {
        BUBBLE,
        PLATFORM,
        CHECKPOINT,
        HIGHSCORE,
        UI_BACKGROUND,
        TOP_SKY,
        BOTTOM_SKY,
        GLOW_SKY,
        TROPHY_TARGET
    }

    /// <summary>
    /// Wraps either a UI Image or a SpriteRenderer; when both are set, the Image is the one
    /// recoloured.
    /// </summary>
    public class ImageInfo
    {
        public Image m_Image;
        public SpriteRenderer m_Sprite;
        public eImageType m_ImageType;

        public Color m_TargetColor;
        public Color m_StartingColor;

        public ImageInfo(eImageType imageType, Image theImage, SpriteRenderer spriteRenderer)
        {
            m_Image = theImage;
            m_ImageType = imageType;
            m_Sprite = spriteRenderer;
        }

        /// <summary>
        /// Captures the current colour as the blend start, so a transition interrupted midway
        /// continues from wherever it stopped. The target takes the start's alpha, so background
        /// changes never alter an image's transparency.
        /// </summary>
        public void SetTargetColour(Color target)
        {
            if (m_Image)
            {
                m_StartingColor = m_Image.color;
            }
            else if (m_Sprite)
            {
                m_StartingColor = m_Sprite.color;
            }

            m_TargetColor = target;
            m_TargetColor.a = m_StartingColor.a;
        }

        /// <summary>
        /// Progress 0 gives the start colour and 1 gives the target.
        /// </summary>
        public void LerpColour(float progress)
        {
            if (m_Image)
            {
                m_Image.color = Color.Lerp(m_StartingColor, m_TargetColor, progress);
            }
            else if (m_Sprite)
            {
                m_Sprite.color = Color.Lerp(m_StartingColor, m_TargetColor, progress);
            }
        }
    }

    public cBackgroundData[] m_Backgrounds;

    // Should be the amount of rounds (level start and level return) before changing the background
    public int m_iRoundsBeforeChange = 1;

    int m_iCurrentIndex;
    int m_iPreviousIndex;

    int m_iCurrentRoundCount = -1;

    float m_fTransitionTimer;
    public float m_fTransitionTime = 5.0f;

    /// <summary>
    /// Filled only by the two Register methods and never emptied here.
    /// </summary>
    List<ImageInfo> m_Images = new List<ImageInfo>();

    private void Awake()
    {
        Main.BackgroundManager = this;
    }

    private void OnDestroy()
    {
        if (RenderSettings.skybox && m_Backgrounds[0])
        {
            RenderSettings.skybox.SetColor("_Colour_Top", m_Backgrounds[0].m_SkyBoxTopColour);
            RenderSettings.skybox.SetColor("_Colour_Bottom", m_Backgrounds[0].m_SkyBoxBottomColour);
            RenderSettings.skybox.SetColor("_Colour_Glow", m_Backgrounds[0].m_SkyBoxGlowColour);
        }
    }

    /// <summary>
    /// Counts one round per call. Once the count reaches m_iRoundsBeforeChange, it remembers the
    /// old index for the skybox blend, wraps the index past the last background back to 0, and
    /// starts a timed transition.
    /// </summary>
    public void OnLevelReturn()
    {
        m_iCurrentRoundCount++;

        if (m_iCurrentRoundCount >= m_iRoundsBeforeChange)
        {
            m_iPreviousIndex = m_iCurrentIndex;

            m_iCurrentRoundCount = 0;

            m_iCurrentIndex++;
            if (m_iCurrentIndex >= m_Backgrounds.Length)
            {
                m_iCurrentIndex = 0;
            }

            UpdateBackground(false);
        }
    }

    private void Update()
    {
        // A timer of 0 means no transition is running; it is set by UpdateBackground.
        if (m_fTransitionTimer > 0)
        {
            m_fTransitionTimer -= Time.deltaTime;
            if (m_fTransitionTimer < 0)
            {
                // Clamping to 0 makes the last frame run with progress exactly 1, so colours land
                // on their targets.
                m_fTransitionTimer = 0;
            }

            // Converts remaining time to progress from 0 to 1. For example, with a 5 second
            // transition and 4 seconds left, (5 - 4) / 5 = 0.2.
            float fProgress = (m_fTransitionTime - m_fTransitionTimer) / m_fTransitionTime;

            for (int i = 0; i < m_Images.Count; i++)
            {
                m_Images[i].LerpColour(fProgress);
            }

            if (RenderSettings.skybox != null)
            {
                // The skybox blends between the previous and current entries rather than from its
                // live colour, unlike the ImageInfo records.
                RenderSettings.skybox.SetColor("_Colour_Top", Color.Lerp(m_Backgrounds[m_iPreviousIndex].m_SkyBoxTopColour, m_Backgrounds[m_iCurrentIndex].m_SkyBoxTopColour, fProgress));
                RenderSettings.skybox.SetColor("_Colour_Bottom", Color.Lerp(m_Backgrounds[m_iPreviousIndex].m_SkyBoxBottomColour, m_Backgrounds[m_iCurrentIndex].m_SkyBoxBottomColour, fProgress));
                RenderSettings.skybox.SetColor("_Colour_Glow", Color.Lerp(m_Backgrounds[m_iPreviousIndex].m_SkyBoxGlowColour, m_Backgrounds[m_iCurrentIndex].m_SkyBoxGlowColour, fProgress));
            }
        }
    }

    public void UpdateBackground(bool instant)
    {
        // Should the transition be over (could be due to an interruption sent to this function), then dont transition
        m_fTransitionTimer = instant ? 0 : m_fTransitionTime;

        for (int i = 0; i < m_Images.Count; i++)
        {
            Color targetColor = Color.white;

            // Unmatched types keep white as their target.
            switch (m_Images[i].m_ImageType)
            {
                case eImageType.BUBBLE:
                    targetColor = m_Backgrounds[m_iCurrentIndex].m_BubbleColour;
                    break;
                case eImageType.PLATFORM:
                    targetColor = m_Backgrounds[m_iCurrentIndex].m_PlatformColour;
                    break;
                case eImageType.CHECKPOINT:
                    targetColor = m_Backgrounds[m_iCurrentIndex].m_CheckPointLineColour;
                    break;
                case eImageType.HIGHSCORE:
                    targetColor = m_Backgrounds[m_iCurrentIndex].m_HighscoreLineColour;
                    break;
                case eImageType.UI_BACKGROUND:
                    targetColor = m_Backgrounds[m_iCurrentIndex].m_UIBackgroundColour;
                    break;
                case eImageType.TOP_SKY:
                    targetColor = m_Backgrounds[m_iCurrentIndex].m_SkyBoxTopColour;
                    break;
                case eImageType.BOTTOM_SKY:
                    targetColor = m_Backgrounds[m_iCurrentIndex].m_SkyBoxBottomColour;
                    break;
                case eImageType.GLOW_SKY:
                    targetColor = m_Backgrounds[m_iCurrentIndex].m_SkyBoxGlowColour;
                    break;
                case eImageType.TROPHY_TARGET:
                    targetColor = m_Backgrounds[m_iCurrentIndex].m_TrophyLineColour;
                    break;

            }

            m_Images[i].SetTargetColour(targetColor);

            if (m_fTransitionTimer <= 0)
            {
                m_Images[i].LerpColour(1);
            }
        }

        // When straight to Instant, also update the skybox material (if there is one)
        if (m_fTransitionTimer <= 0)
        {
            if (RenderSettings.skybox != null)
            {
                RenderSettings.skybox.SetColor("_Colour_Top", m_Backgrounds[m_iCurrentIndex].m_SkyBoxTopColour);
                RenderSettings.skybox.SetColor("_Colour_Bottom", m_Backgrounds[m_iCurrentIndex].m_SkyBoxBottomColour);
                RenderSettings.skybox.SetColor("_Colour_Glow", m_Backgrounds[m_iCurrentIndex].m_SkyBoxGlowColour);
            }
        }
    }

    /// <summary>
    /// Each registration runs an instant update, so the new image takes the current colours at
    /// once. Any transition still running for the other images is also cut short and snapped.
    /// </summary>
    public void RegisterImage(eImageType theType, ref Image theImage)
    {
        m_Images.Add(new ImageInfo(theType, theImage, null));

        UpdateBackground(true);
    }

    public void RegisterSpriteRenderer(eImageType theType, ref SpriteRenderer theSprite)
    {
        m_Images.Add(new ImageInfo(theType, null, theSprite));

        UpdateBackground(true);
    }
}
