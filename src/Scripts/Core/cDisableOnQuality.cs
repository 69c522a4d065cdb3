/*
 * Adjusts a GameObject once in Awake to the current quality level. Depending on the flags it
 * deactivates the object, swaps its shared material's shader, or turns off shadow casting and
 * receiving, and then disables this component.
 */
using UnityEngine;

public class cDisableOnQuality : MonoBehaviour {
	
	public bool 			m_bDisableOnLow;
	public bool 			m_bDisableOnMedium;
	public Shader 			m_ShaderToSwap;
	public bool				m_bDisableShadowsOnLowEnd;
	
		
	
	// Use this for initialization
	void Awake ()
	{
		cQualityManager.eQuality	eQuality;
		Renderer					Renderer;
		
		eQuality = Main.QualityManager.GetQualityLevel();
		Renderer = GetComponent<Renderer>();
				
		// The checks are independent, so later steps still run on the renderer even after the
		// object has been deactivated.
		if ((m_bDisableOnLow == true) && (eQuality == cQualityManager.eQuality.LOW))
		{			
			gameObject.SetActive(false);
		}

		// Despite the name, this flag deactivates the object at every level other than HIGH, which
		// includes LOW.
		if ((m_bDisableOnMedium == true) && (eQuality != cQualityManager.eQuality.HIGH))
		{			
			gameObject.SetActive(false);
		}
					
		if ((eQuality == cQualityManager.eQuality.LOW) && (Renderer != null) && (m_ShaderToSwap != null))
		{
			// Changing sharedMaterial affects every renderer that uses the same material, not just
			// this one.
			Renderer.sharedMaterial.shader = m_ShaderToSwap;
			cMaterialTimeProperty		MaterialTimeProperty;
			MaterialTimeProperty = GetComponent<cMaterialTimeProperty>();
			if (MaterialTimeProperty != null)
			{
				// Stops the material time animation on this object once the low-quality shader is
				// in place.
				MaterialTimeProperty.enabled = false;
			}

		}

		if ((m_bDisableShadowsOnLowEnd == true) && (eQuality != cQualityManager.eQuality.HIGH) && (Renderer != null))
		{
			Renderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
			Renderer.receiveShadows = false;
		}
		
		// The component disables itself after this single pass.
		enabled = false;
	}
}
