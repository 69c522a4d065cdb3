/*
 * OnPageTransitionStarted scrolls the credits to the top and locks vertical scrolling;
 * OnPageTransitionEnded unlocks it.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class cCreditsScreen : MonoBehaviour, IAwake
{
    [SerializeField]
    ScrollRect m_ScrollView;

    public void OnAwake()
    {
        Main.CreditsScreen = this;
    }

    public void OnPageTransitionStarted()
    {
        m_ScrollView.verticalNormalizedPosition = 1.0f;
        m_ScrollView.vertical = false;
    }

    public void OnPageTransitionEnded()
    {
        m_ScrollView.vertical = true;
    }       
}
