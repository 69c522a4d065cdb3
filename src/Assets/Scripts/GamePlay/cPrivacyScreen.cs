/*
 * In Start, reads the UI reference resolution and scales this panel uniformly by the smaller of
 * its width and height ratios to a 640 by 1136 base, so the panel fits in both directions.
 */
using UnityEngine;

public class cPrivacyScreen : MonoBehaviour, IAwake
{
	
	// Private Variables
	private Vector2 m_CanvasScale;
	
	private Vector3 m_NewScale;
	private Vector3 m_InitialResScale = new Vector3(640, 1136, 1);

	// Interface IAwake
	public void OnAwake()
	{
		Main.PrivacyScreen = this;
	}
	
	// Called as the panel show function
	private void Start()
	{
		cGetUIReferenceRes.GetReferenceResolution(ref m_CanvasScale);
		
		m_NewScale.x = m_CanvasScale.x / m_InitialResScale.x;
		m_NewScale.y = m_CanvasScale.y / m_InitialResScale.y;
		
		if (m_NewScale.x < m_NewScale.y)
			this.transform.localScale = new Vector3(m_NewScale.x, m_NewScale.x, 1);
		else
			this.transform.localScale = new Vector3(m_NewScale.y, m_NewScale.y, 1);
	}
}
