using UnityEngine;

// Beside the cross-promo video player at a location: plays the next available video while shown and offers the
// button that opens its game in the store; hides the button when there is no video or remove-ads is owned
[RequireComponent(typeof(cCrossPromoVideoPlayer))]
public class cCrossPromoVideoDisplay : MonoBehaviour
{
	public string m_Location = string.Empty;
	public int m_nLoopCount = 1;
	public GameObject m_Button;

	private cCrossPromoVideoPlayer m_Player;

	private void Awake()
	{
		m_Player = GetComponent<cCrossPromoVideoPlayer>();
	}

	private void OnEnable()
	{
		cCrossPromoVideoPlayer.OnCatalogUpdated += Refresh;
		Refresh();
	}

	private void OnDisable()
	{
		cCrossPromoVideoPlayer.OnCatalogUpdated -= Refresh;
		m_Player.StopVideos(m_Location);
	}

	private void Refresh()
	{
		bool bShow = m_Player.CanShowAds();
		m_Button.SetActive(bShow);
		if (bShow)
		{
			m_Player.SetLastActiveLocation(m_Location);
			m_Player.PlayNextVideo(m_nLoopCount);
		}
	}
}
