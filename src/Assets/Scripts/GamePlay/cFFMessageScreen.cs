/*
 * When shown, reads the remote message's title, body and call-to-action text, and records the
 * message as shown. It fills whichever text fields are assigned. It picks the one-button layout
 * when the call-to-action is empty, otherwise the two-button layout.
 */
using TMPro;
using UnityEngine;

public class cFFMessageScreen : MonoBehaviour 
{
	public TextMeshProUGUI	m_Title;
	public TextMeshProUGUI	m_Body;
	public GameObject		m_OneButtonLayout;
	public GameObject		m_TwoButtonLayout;

	private void OnEnable()
	{
		string title, message, cta;
		Main.RemoteDataManager.GetFFMessageContents(out title, out message, out cta);

		//--- This is our first time seeing the message.
		Main.RemoteDataManager.SetFFMessageShown();
		
		//--- Set the text.
		if (m_Title != null)
			m_Title.text = title;
		if (m_Body != null)
			m_Body.text = message;

		//--- Setup the ad screen.
		if (string.IsNullOrEmpty(cta) && m_OneButtonLayout != null && m_TwoButtonLayout != null)
		{
			m_OneButtonLayout.SetActive(true);
			m_TwoButtonLayout.SetActive(false);
		}
		else
		{
			m_OneButtonLayout.SetActive(false);
			m_TwoButtonLayout.SetActive(true);

		}
			
	}
}
