/*
 * On Awake, hands this object's Image, or failing that its SpriteRenderer, to the background
 * manager under the chosen image type. It does nothing when there is no background manager or
 * neither component.
 */
using UnityEngine;
using UnityEngine.UI;

public class cRegisterWithBackgroundManager : MonoBehaviour									
{
	public cBackgroundManager.eImageType m_ImageType;
	
	private Image m_Image;
	private SpriteRenderer m_SpriteRenderer;

    private void Awake()
    {
		// Just get out if the Background Manager doesn't exist.
		if (Main.BackgroundManager == null)
		{
			return;
		}
			
        m_Image = GetComponent <Image>();
        if(m_Image)
        {
            Main.BackgroundManager.RegisterImage(m_ImageType, ref m_Image);
        }
        else
        {
            m_SpriteRenderer = GetComponent<SpriteRenderer>();
            if (m_SpriteRenderer)
            {
                Main.BackgroundManager.RegisterSpriteRenderer(m_ImageType, ref m_SpriteRenderer);
            }
        }
    }
}
