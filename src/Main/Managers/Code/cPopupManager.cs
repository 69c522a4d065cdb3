using System.Collections.Generic;
using UnityEngine;

// Popups are pages shown over the game, one at a time. While one is up over the title screen
// the game state is SHOWING_POPUP; it goes back to TITLE_SCREEN when the popup's page is hidden.
public class cPopupManager : MonoBehaviour
{
	public enum ePopup
	{
		NO_AD_POPUP
	}

	private List<ePopup> m_QueuedPopups = new List<ePopup>();
	private bool m_bShowingPopup;
	private ePopup m_CurrentPopup;

	private void Awake()
	{
		Main.PopupManager = this;
	}

	private void Update()
	{
		if (m_bShowingPopup && !Main.UIManager.IsPageActive(GetPopupPage(m_CurrentPopup)))
		{
			m_bShowingPopup = false;

			if (Main.GameManager.m_State == cGameManager.eState.SHOWING_POPUP)
			{
				Main.GameManager.m_State = cGameManager.eState.TITLE_SCREEN;
			}
		}

		if (!m_bShowingPopup && m_QueuedPopups.Count > 0 && TryShowPopup(m_QueuedPopups[0], false, false))
		{
			m_QueuedPopups.RemoveAt(0);
		}
	}

	// bForce: show it now whatever the game is doing, not only over the title screen
	// bQueue: if it cannot be shown now, show it once it can
	public bool TryShowPopup(ePopup popup, bool bForce, bool bQueue)
	{
		bool bCanShow = bForce || Main.GameManager.m_State == cGameManager.eState.TITLE_SCREEN;

		if (!m_bShowingPopup && bCanShow)
		{
			m_bShowingPopup = true;
			m_CurrentPopup = popup;

			if (Main.GameManager.m_State == cGameManager.eState.TITLE_SCREEN)
			{
				Main.GameManager.StartState(cGameManager.eState.SHOWING_POPUP);
			}

			Main.UIManager.ShowPage(GetPopupPage(popup));
			return true;
		}

		bool bAlreadyUp = m_bShowingPopup && m_CurrentPopup == popup;
		if (bQueue && !bAlreadyUp && !m_QueuedPopups.Contains(popup))
		{
			m_QueuedPopups.Add(popup);
		}
		return bAlreadyUp;
	}

	// The popup's close button
	public void ClosePopup()
	{
		if (m_bShowingPopup)
		{
			Main.UIManager.HidePage(GetPopupPage(m_CurrentPopup));
		}
	}

	private static cPage.ePage GetPopupPage(ePopup popup)
	{
		switch (popup)
		{
			case ePopup.NO_AD_POPUP:
				return cPage.ePage.NO_ADVERTS_SCREEN;
		}
		return cPage.ePage.INVALID;
	}
}
