/*
 * Start initialises the Facebook SDK, whose completion requests the app link, and the callback
 * keeps the URL part after the last "://" as the launch tag. GetDeepLinkTag hands that tag out and
 * by default clears it, so it is consumed once.
 */
using UnityEngine;
using Facebook.Unity;
using System;

public class cDeepLinkManager : MonoBehaviour
{
    /// <summary>
    /// Starts as an empty handler, so Invoke does nothing when there are no subscribers.
    /// </summary>
    public static Action<string> OnDeepLinkReceived = (x) => { };

    private string m_DeepLinkLaunchTag = string.Empty;

    private void Awake()
    {
        Main.DeepLinkManager = this;
    }

    void FBDeepLinkCallback(IAppLinkResult result)
    {
        if (!string.IsNullOrEmpty(result.Url))
        {
            int index = result.Url.LastIndexOf("://");
            index = index < 0 ? 0 : index + 3;
            m_DeepLinkLaunchTag = result.Url.Substring(index);
        }
    }

    void FBInitCompleted()
    {
        FB.GetAppLink(FBDeepLinkCallback);
    }

    void Start()
    {
        FB.Init(FBInitCompleted, null);
    }

    public void SetDeepLinkTag(string strTag, bool bOnLaunch)
    {
        if (bOnLaunch)
        {
            m_DeepLinkLaunchTag = strTag;
        }
        else
        {
            // Tags not flagged as on-launch are broadcast instead of stored.
            OnDeepLinkReceived.Invoke(strTag);
        }
    }

    public string GetDeepLinkTag(bool bClearTag = true)
    {
        string Tag = m_DeepLinkLaunchTag;

        if (bClearTag)
            m_DeepLinkLaunchTag = string.Empty;

        return Tag;
    }

    public void ResetDeepLinkTag()
    {
        m_DeepLinkLaunchTag = string.Empty;
    }

}
