/*
 * Fills one credits role block. Setup first destroys the staff labels it cloned on a previous
 * call, then writes the localized role name. It reuses the template staff label for the first
 * active staff entry and clones it for each further one. Each label's height is the template
 * height times the name's line count.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(VerticalLayoutGroup))]
public class cCreditScreenRoleGroup : MonoBehaviour
{
    public TextMeshProUGUI m_RoleText;
    public TextMeshProUGUI m_StaffText;
    float m_fStaffTextboxHeight;

    List<TextMeshProUGUI> m_ExtraStaffTextList = new List<TextMeshProUGUI>();

    public void Setup(cCreditsSettings.cRole role)
    {
        // Template height is captured on the first call only, before any resize, so later calls
        // scale from the original height.
        if (m_fStaffTextboxHeight <= 0.0f)
            m_fStaffTextboxHeight = m_StaffText.rectTransform.sizeDelta.y;

        //Has extra staff text, clear and destroy all
        for (int nExtraListCounter = m_ExtraStaffTextList.Count - 1; nExtraListCounter >= 0; nExtraListCounter--)
        {
            // Entries that Unity reports as null are skipped.
            if (m_ExtraStaffTextList[nExtraListCounter] != null)
                Destroy(m_ExtraStaffTextList[nExtraListCounter].gameObject);
        }
        m_ExtraStaffTextList.Clear();

        m_RoleText.SetText(I2.Loc.LocalizationManager.GetTermTranslation(role.m_Name));

        int nStaffCount = role.m_StaffList.Count;
        bool bFirstStaffSetup = true;

        for (int nStaffCounter = 0; nStaffCounter < nStaffCount; nStaffCounter++)
        {
            if(role.m_StaffList[nStaffCounter].m_bActive)
            {
                string sStaffName = I2.Loc.LocalizationManager.GetTermTranslation(role.m_StaffList[nStaffCounter].m_Name);
                // Line count comes from splitting on newlines. For example, a name with two breaks
                // gives 3 lines and three times the template height; the Max keeps at least one
                // line's height.
                int nLines = sStaffName.Split('\n').Length;

                TextMeshProUGUI t_TextMeshProUGUI = bFirstStaffSetup ? m_StaffText : null;
                bFirstStaffSetup = false;

                if (t_TextMeshProUGUI == null)
                {
                    // Clones share the template's parent and are tracked so the next Setup can
                    // destroy them.
                    t_TextMeshProUGUI = Instantiate<TextMeshProUGUI>(m_StaffText, m_StaffText.transform.parent);
                    t_TextMeshProUGUI.SetText(sStaffName);
                    m_ExtraStaffTextList.Add(t_TextMeshProUGUI);
                }

                Vector2 t_Vector2 = t_TextMeshProUGUI.rectTransform.sizeDelta;
                t_Vector2.y = Mathf.Max(m_fStaffTextboxHeight, m_fStaffTextboxHeight * nLines);
                t_TextMeshProUGUI.rectTransform.sizeDelta = t_Vector2;
                t_TextMeshProUGUI.SetText(sStaffName);
            }
        }
    }
}
