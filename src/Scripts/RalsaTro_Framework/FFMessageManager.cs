/*
 * Decides when the remote message screen may be shown, based on how many sessions have passed
 * since install or since the last app update. Awake registers the instance on Main, and Start
 * classifies the session using PlayerPrefs and Main.RalsaTro.GetP4Version. CanShowInterstitial
 * combines that with the runs this session, tweakable thresholds and whether the remote data holds
 * a new message. ShowInterstitial opens the page and records the run count, so the same count
 * cannot trigger a second showing.
 */
using UnityEngine;

namespace ElneRex
{
    public class FFMessageManager : MonoBehaviour {
        private bool m_bAppHasBeenUpdated = false;
        private int m_nSessions = 0;
        [Tooltip("Editor only setting to limit the number of views if it gets annoying. (<0 indicates no limit)")]
        public int m_MaxEditorViews = -1;
        private int m_ShowCount = 0;

        string m_ff_message_noupdate_count = "crc_ff_message_no_update_count";
        string m_ff_message_updated_count = "crc_ff_message_updated_count";
        string m_ff_message_last_p4_key = "crc_ff_message_last_p4_key";
        /// <summary>
        /// -1 lets the first eligible run count pass the "greater than last shown" check.
        /// </summary>
        private int m_LastSessionRunCount = -1;


        void Awake()
        {
            Main.FFMessageManager = this;
        }

        // Use this for initialization
        void Start()
        {
            int nThisAppsCurrentVersion = Main.RalsaTro.GetP4Version();

            // With no stored version this is treated as the first launch: the plain session
            // counter starts at 0.
            if (PlayerPrefs.HasKey(m_ff_message_last_p4_key) == false)
            {
                PlayerPrefs.SetInt(m_ff_message_noupdate_count, 0);
                m_bAppHasBeenUpdated = false;
                m_nSessions = 0;
            }
            else if (PlayerPrefs.HasKey(m_ff_message_updated_count))
            {
                // We have detected an update earlier than this session
                m_nSessions = PlayerPrefs.GetInt(m_ff_message_updated_count) + 1;
                // Nothing in this class deletes the updated-count key, so once an update has been
                // seen every later start takes this branch and counts post-update sessions.
                PlayerPrefs.SetInt(m_ff_message_updated_count, m_nSessions);
                m_bAppHasBeenUpdated = true;
            }
            else
            {
                int nLastP4Version = PlayerPrefs.GetInt(m_ff_message_last_p4_key);
                // Example: after a version change the counter resets to 0; the next start then
                // reaches the branch above and stores 1.
                if (nThisAppsCurrentVersion != nLastP4Version)
                {
                    PlayerPrefs.SetInt(m_ff_message_updated_count, 0);
                    m_bAppHasBeenUpdated = true;
                    m_nSessions = 0;
                }
                else
                {
                    // Same version as last time: the plain counter goes 0, 1, 2 on successive
                    // starts.
                    m_nSessions = PlayerPrefs.GetInt(m_ff_message_noupdate_count) + 1;
                    PlayerPrefs.SetInt(m_ff_message_noupdate_count, m_nSessions);
                    m_bAppHasBeenUpdated = false;
                }
            }

            // Written last so the next start compares against this session's version.
            PlayerPrefs.SetInt(m_ff_message_last_p4_key, nThisAppsCurrentVersion);
        }

        public bool IsBusy()
        {
            return false;
        }

        public int GetSessionCount()
        {
            return m_nSessions;
        }

        public bool CanShowInterstitial(bool bForced = false)
        {
            if (IsBusy())
            {
				return false;
            }

            // Never competes with an ad framework display that is already active.
            if (Main.AdFrameworkManager.IsActive())
            {
                return false;
            }

            // if not forced...
            if (bForced == false)
            {
                int nRunsInThisSession = PlayerPrefs.GetInt(cGlobalData.PREFS_KEY_RUNS_PER_SESSION);
                if (nRunsInThisSession < Main.TweakablesManager.m_NumberOfRunsBeforeFFMessage)
                {
                    return false;
                }
                // Blocks a repeat showing until the stored run count rises above the value
                // recorded by ShowInterstitial.
                if (nRunsInThisSession <= m_LastSessionRunCount)
                {
                    return false;
                }

                // Post-update sessions and ordinary sessions are checked against separate
                // tweakable thresholds.
                if (m_bAppHasBeenUpdated == true)
                {
                    if(m_nSessions < Main.TweakablesManager.m_NumberOfPostUpdateSessionsBeforeFFMessage)
                    {                     
                        return false;
                    }
                }
                else
                {
                    if (m_nSessions < Main.TweakablesManager.m_NumberOfSessionsBeforeFFMessage)
                    {
                        return false;
                    }
                }
                if (Main.RemoteDataManager.HasGotNewFFMessage() == true)
                {
                   return true;
                }              
            }

            return false;
        }


        public bool ShowInterstitial(bool bForced = false)
        {
            if (CanShowInterstitial(bForced))
            {
                // Recorded before the page opens, so later checks require a higher run count.
                m_LastSessionRunCount = PlayerPrefs.GetInt(cGlobalData.PREFS_KEY_RUNS_PER_SESSION);

                // Show the internal page
                bool bShowNativeApp = false;

                if (bShowNativeApp)
                {
                    Main.InputManager.SetInputBlockerActive(cInputManager.InputBlocker.AdFramework, true);
                    return true;
                }
                else if (Main.RemoteDataManager.HasGotNewFFMessage() && (bForced == false))
                {
                    Main.UIManager.ShowPage(cPage.ePage.ELNEREX_MESSAGE_SCREEN);
                    return true;
                }
            }
            return false;
        }

        

    }
}
