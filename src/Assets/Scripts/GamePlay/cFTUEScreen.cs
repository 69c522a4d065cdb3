using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Each list entry names an FTUE state and the objects shown while it is current. Only the first
/// entry matching a state is used.
/// </summary>
public class cFTUEScreen : MonoBehaviour, IAwake
{
	[System.Serializable]
	public struct sFTUEStateObjects
	{
		public cCatStacker.eFTUEStates m_FTUEState;
		public List<GameObject> m_StateObjects;
	}

	// Public Variables
	public List<sFTUEStateObjects> m_FTUEStateObjects;
	
	// Private Variables
	private int m_nCurrentFTUEState = -1;

	// Interface IAwake
	public void OnAwake()
	{
		Main.FTUEScreen = this;
	}

	// Called to set current indicator state
	public void SetFTUEState(cCatStacker.eFTUEStates ftueState)
	{
		// If current set state
		if (m_nCurrentFTUEState != -1)
		{
			// m_nCurrentFTUEState is a list index, not an enum value; -1 means nothing is shown
			// yet.
			for (int i =0; i < m_FTUEStateObjects[m_nCurrentFTUEState].m_StateObjects.Count; ++i)
			{
				m_FTUEStateObjects[m_nCurrentFTUEState].m_StateObjects[i].SetActive(false);
			}
		}

		// Loop through and save the objects that have been added to the list
		for (int i =0; i < m_FTUEStateObjects.Count; ++i)
		{
			if (m_FTUEStateObjects[i].m_FTUEState == ftueState)
			{
				// If no entry matches, the index stays on the previous entry, whose objects were
				// just hidden.
				m_nCurrentFTUEState = i;
				for (int j = 0; j < m_FTUEStateObjects[i].m_StateObjects.Count; ++j)
				{
					m_FTUEStateObjects[i].m_StateObjects[j].SetActive(true);
				}
				break;
			}
		}

		// If off set
		if (ftueState == cCatStacker.eFTUEStates.OFF)
		{
			// OFF hides the page only after the loop, so objects listed for OFF are still
			// activated.
			Main.UIManager.HidePage(cPage.ePage.F_T_U_E_SCREEN);
		}
		else if (ftueState == cCatStacker.eFTUEStates.GAME_OVER_UNAVAILABLE)
		{
			// Hide game over
			Main.UIManager.ShowPage(cPage.ePage.HUD_SCREEN);
		}
	}
}
