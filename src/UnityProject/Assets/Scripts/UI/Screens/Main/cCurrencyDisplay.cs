/*
 * Shows a currency amount in its text. Each instance adds itself to a static list on Awake and
 * shows the saved or per-run amount when enabled. RefreshAll pushes fresh values to every listed
 * display at once.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

[RequireComponent(typeof(TextMeshProUGUI))]
public class cCurrencyDisplay : MonoBehaviour
{
    public bool m_bUseCurrentRunAmount;
    
    //----
    private TextMeshProUGUI m_Text;

    /// <summary>
    /// Entries are added in Awake, so RefreshAll also reaches displays that are currently inactive.
    /// </summary>
    private static List<cCurrencyDisplay> m_AllCurrencyDipslays = new List<cCurrencyDisplay>();

    private void Awake()
    {
        m_Text = GetComponent<TextMeshProUGUI>();

        m_AllCurrencyDipslays.Add(this);
    }

    private void OnEnable()
    {
        // Skipped when the stack manager is not yet assigned, leaving the text as it was.
        if (Main.CatStackManager != null)
        {
            if (m_bUseCurrentRunAmount)
            {
                SetValue(GetThisRunCurrencyAmount());
            }
            else
            {
                SetValue(GetCurrentCurrencyAmount());
            }
        }
    }
    
    //----
    public void SetValue(int newValue)
    {
        // TextMeshPro's format overload inserts the value into the {0} placeholder.
        m_Text.SetText("{0}", newValue);
    }

    public static void RefreshAll()
    {
        // Both amounts are read once before the loop and shared by all displays.
        int t_NewValue = GetCurrentCurrencyAmount();
        int t_RunCurrency = GetThisRunCurrencyAmount();

        for( int nDisplayCounter = 0; nDisplayCounter < m_AllCurrencyDipslays.Count; ++nDisplayCounter )
        {
            if (m_AllCurrencyDipslays[nDisplayCounter].m_bUseCurrentRunAmount)
            {
                m_AllCurrencyDipslays[nDisplayCounter].SetValue( t_RunCurrency );
            }
            else
            {
                m_AllCurrencyDipslays[nDisplayCounter].SetValue( t_NewValue );
            }
        }
    }

    //----
    public static int GetThisRunCurrencyAmount()
    {
        return 0;
    }

    public static int GetCurrentCurrencyAmount()
    {
        return Main.SaveDataPlayer.GetCurrency() ;
    }
}
