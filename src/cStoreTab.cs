/*
 * Toggles a store tab between its selected and unselected visuals, showing exactly one of the two
 * holders.
 */
using UnityEngine;

public class cStoreTab : MonoBehaviour
{
    public GameObject m_SelectedHolder;
    public GameObject m_UnselectedHolder;

    private bool m_bIsSelected;

    public void SetSelectedState(bool isSelected)
    {
        m_bIsSelected = isSelected;

        m_SelectedHolder.SetActive(m_bIsSelected);
        m_UnselectedHolder.SetActive(!m_bIsSelected);
    }
}
