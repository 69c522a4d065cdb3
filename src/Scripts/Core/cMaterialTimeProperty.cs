/*
 * Drives a shader float property with a looping timer on the assigned renderer. Start looks up the
 * property ID and creates a property block, and each Update advances the timer and writes it
 * through that block, so the shared material is left unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class cMaterialTimeProperty : MonoBehaviour {

	public string				m_PropertyName				= "_MaterialTime";
	public float				m_TimeMax					= 1.0f;
	public float				m_TimeMultiplier			= 1.0f;
	public float				m_CurrentTime;
	public Image				m_Image;
	public Renderer				m_Renderer;


	private MaterialPropertyBlock	m_MaterialPropertyBlock;
	private int						m_MaterialPropertyNameID;
	
	
	// Use this for initialization
	void Start ()
	{
		m_MaterialPropertyNameID = Shader.PropertyToID(m_PropertyName);
		m_MaterialPropertyBlock = new MaterialPropertyBlock();
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Scaled by m_TimeMultiplier, so a negative multiplier runs the timer downward with no
		// lower wrap.
		m_CurrentTime += Time.deltaTime * m_TimeMultiplier;
		
		if (m_CurrentTime > m_TimeMax)
		{
			// Wraps by subtracting once, keeping the overshoot: max 1, time 0.98 plus 0.05 becomes
			// 0.03.
			m_CurrentTime -= m_TimeMax;
		}



		if (m_Renderer)
		{
			// Reading the existing block first preserves other per-renderer overrides before this
			// property is set.
			m_Renderer.GetPropertyBlock(m_MaterialPropertyBlock);
			m_MaterialPropertyBlock.SetFloat(m_MaterialPropertyNameID, m_CurrentTime);
			m_Renderer.SetPropertyBlock(m_MaterialPropertyBlock);
		}
	
		
		
	}
}
