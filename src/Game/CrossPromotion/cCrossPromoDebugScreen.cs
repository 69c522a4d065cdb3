/*
 * Shows cross-promotion debug lines by cloning a template row into the template's parent; OnAwake
 * registers this screen in Main before AddText can be reached.
 */
using TMPro;
using UnityEngine;

public class cCrossPromoDebugScreen : MonoBehaviour, IAwake
{
    public GameObject m_Template;
    private Transform m_Holder;
    
    public void OnAwake()
    {
        m_Holder = m_Template.transform.parent;
        Main.CrossPromoDebugScreen = this;
    }

    public void AddText(string text)
    {
        GameObject newText = Instantiate(m_Template, m_Holder);
        TextMeshProUGUI txt = newText.GetComponentInChildren<TextMeshProUGUI>(true);
        txt.SetText(text);
    }
}
