using UnityEngine;

//----------------------------------
// cVideoAdController
// One watch-a-video button of a screen: shows/hides the button and asks cVideoAdsManager for the video
//----------------------------------
public class cVideoAdController : MonoBehaviour
{
	public cVideoAdsManager.eAdType m_eAdType = cVideoAdsManager.eAdType.NONE;

	//Game state to start once the reward was given (NONE to stay)
	public cGameManager.eState m_eSuccessState = cGameManager.eState.NONE;

	//Page hidden while the video plays and shown again if it was not watched (INVALID for none)
	public cPage.ePage m_eControllingPage = cPage.ePage.INVALID;

	public GameObject m_VideoButton;

	public void Show(bool bShow)
	{
		if (m_VideoButton)
		{
			m_VideoButton.SetActive(bShow);
		}
	}

	//Button callback
	public void AttemptToWatchVideo()
	{
		Main.VideoAdsManager.AttemptToWatchVideo(m_eAdType, m_eSuccessState, m_eControllingPage);
	}
}
